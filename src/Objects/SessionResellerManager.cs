/*
 * Keeps reseller session data from the sessions web service in one shared instance. The
 * constructor loads the session list first, because that load collects the session keys that the
 * internal-details load then sends back to the service. Filtering helpers select and sort entries
 * from lists passed in by type, content category, vendor or reseller. Two of them also replace the
 * shared emptySessionList and vendorSessionList as a side effect. Session templates are fetched
 * per numeric ID on demand and kept in sessionCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using cysaLin.Data;
using cysaLin.Exceptions;
using cysaLin.Objects.SessionManagement;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.Controls;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class SessionResellerManager
    {
        /// <summary>
        /// Maps an int session ID to its template HTML string. Entries are added on a cache miss
        /// and are never removed by this class.
        /// </summary>
        private Hashtable sessionCache;
        /// <summary>
        /// Keyed by codes built as Session_ID + "#" + VendorPCID, with Title + "#" + VendorPCID as
        /// the value.
        /// </summary>
        private SessionsList sessions;
        /// <summary>
        /// Keys are session ID strings. Values stay null placeholders until
        /// LoadSessionInternalDetailsFromWebservice stores the matching details.
        /// </summary>
        private Hashtable sessionsInternalData;
        private static SessionResellerManager instance;
        private List<SessionTransportForReseller> sessionTransportList;
        /// <summary>
        /// Rebuilt on each GetSessionDictByTypeID call. Callers see the same list object each time.
        /// </summary>
        private List<SessionTransportForReseller> emptySessionList;
        /// <summary>
        /// Stays null until GetSessionByVendorID first runs.
        /// </summary>
        private List<SessionTransportForReseller> vendorSessionList;

        /// <summary>
        /// Inits the instance.
        /// </summary>
        private SessionResellerManager() {
            sessions = new SessionsList();
            sessionsInternalData = new Hashtable();
            sessionCache = new Hashtable();
            sessionTransportList = new List<SessionTransportForReseller>();
            emptySessionList = new List<SessionTransportForReseller>();
            LoadSessionListFromWebservice();
            LoadSessionInternalDetailsFromWebservice();
        }

        public static SessionResellerManager Instance {
            get {
                if (instance == null) { instance = new SessionResellerManager(); }
                return instance;
            }
            // Setting null makes the next read build a new instance, which calls both web service
            // loads again.
            set { instance = value; }
        }

        /// <summary>
        /// Loads the session list from webservice.
        /// </summary>
        public void LoadSessionListFromWebservice() {
            // This also clears the internal details. Calling this method alone leaves every key
            // with a null value until LoadSessionInternalDetailsFromWebservice runs again.
            sessions.Clear();
            sessionTransportList.Clear();
            sessionsInternalData.Clear();
            SessionsService.SessionsService service = new cysaLin.SessionsService.SessionsService();
            service.Url = Properties.Settings.Default.BASE_URL + Properties.
                Settings.Default.URL_SessionsService;
            WebRequestManager webRequest = new WebRequestManager(
                AddinResourceManager.GetString("title_LoadingSessions"));
            SessionTransportForReseller[] slist = null;
            // Get webservice data..
            try {
                // For a non-reseller no request is made, so slist stays null and all three
                // collections stay empty.
                if (LoginManager.Instance.IsReseller) {
                    slist = webRequest.PerformRequest(service, "GetAllResellerSessionsForSolvoMex",
                        new object[] {LoginManager.Instance.LoginSession_ID}) as SessionTransportForReseller[];
                }
            }
            catch (CanceledByUserException) {
                slist = null;
            }
            // Add to session list...

            try {
                // These live outside the loop, but they are only read when VendorPCID is above
                // zero, and that same condition assigns them first.
                string strTitle = string.Empty;
                string strSessionCode = string.Empty;
                if (slist != null) {
                    for (int i = 0; i < slist.Length; i++) {
                        // A non-numeric VendorPCID throws here, and the outer catch stops the loop
                        // with the remaining entries not added and shows the error.
                        if (Convert.ToInt32(slist[i].VendorPCID) > 0) {
                            // Example: Session_ID "3=45" with VendorPCID "7" gives the code
                            // "3=45#7".
                            strSessionCode = slist[i].Session_ID + "#" + slist[i].VendorPCID;
                            strTitle = slist[i].Title + "#" + slist[i].VendorPCID;
                        }
                        // An entry with no vendor gets no code of its own, so it is not listed.
                        if (Convert.ToInt32(slist[i].VendorPCID) > 0 && !sessions.Contains(strSessionCode))
                                                {
                            sessions.Add(strSessionCode, strTitle);
       try
       {
               // The key is the part after '=', so "3=45" gives "45"; a session of several
               // vendors keeps one key. If there is no '=', the fallback strips "1=" instead.
               sessionsInternalData[slist[i].Session_ID.Split('=')[1].ToString()] = null;
       }
       catch (Exception x)
       {
                sessionsInternalData[slist[i].Session_ID.Replace("1=", "")] = null;
       }
                                                
        }


                        // Every entry is appended, even when its code was already in sessions; the
                        // list is cleared with sessions, so a reload lists each entry once.
                        sessionTransportList.Add(slist[i]);
                    }
                }
            }
            catch (Exception logex) {
                // Entries added before the failure stay in the collections. Later entries are
                // missing until the next reload.
                ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
                ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
                Common.ShowException(logex);
            }
        }

        /// <summary>
        /// Loads the internal session details from webservice.
        /// </summary>
        public void LoadSessionInternalDetailsFromWebservice()
        {

            // Joins the keys with commas, so keys "45" and "52" give "45,52" in Hashtable order.
            // An empty table sends an empty string.
            string sessionIds = "";
            foreach (DictionaryEntry str in sessionsInternalData)
            {
                if (sessionIds != "")
                {
                    sessionIds = sessionIds + ",";
                }
                sessionIds = sessionIds + str.Key.ToString();
            }

            net.solvomex.www.SessionsService service = new cysaLin.net.solvomex.www.SessionsService();
            service.Url = Properties.Settings.Default.BASE_URL + Properties.
                Settings.Default.URL_SessionsService;
            WebRequestManager webRequest = new WebRequestManager(
                AddinResourceManager.GetString("title_LoadingSessions"));
            net.solvomex.www.SessionInternalDetails[] slist = null;
            // Get webservice data..
            try
            {
                // Non-resellers skip the request, which leaves every placeholder null.
                if (LoginManager.Instance.IsReseller)
                {
                    slist = webRequest.PerformRequest(service, "GetMultipleSessionsInternalDetails",
                        new object[] { LoginManager.Instance.LoginSession_ID, sessionIds }) as net.solvomex.www.SessionInternalDetails[];
                }
            }
            catch (CanceledByUserException)
            {
                slist = null;
            }

            try
            {
                if (slist != null)
                {
                    for (int i = 0; i < slist.Length; i++)
                    {
                        string session = slist[i].session_id.ToString();
                        // Each result replaces the placeholder under its session_id string. Keys
                        // the service did not return keep null, and IDs it returned that were
                        // never requested are added.
                        sessionsInternalData[session] = slist[i];
                    }
                }
            }
            catch (Exception logex)
            {
                // Unlike the list load, a failure here is only logged and not shown. Details
                // stored before the failure remain.
                ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
                ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
            }
        }

        public net.solvomex.www.SessionInternalDetails GetSessionInternalDetailsForSession(int session_id)
        {
            string session = session_id.ToString();
            // Returns null both for an unknown ID and for an ID whose details never arrived,
            // because that placeholder value is null.
            if (sessionsInternalData != null && sessionsInternalData.ContainsKey(session))
            {
                return (net.solvomex.www.SessionInternalDetails)sessionsInternalData[session];
            }
            return null;
        }

        /// <summary>
        /// Loads the session template from webservice.
        /// </summary>
        /// <param name="session_ID">The session_ID.</param>
        private void LoadSessionTemplateFromWebService(IWindowStatus parent, int session_ID) {
            SessionsService.SessionsService service = new SessionsService.SessionsService();
            service.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_SessionsService;
            WebRequestManager webRequest = new WebRequestManager(parent,
                AddinResourceManager.GetString("title_LoadingTemplate"));
            string template = null;
            try {	// Get webservice data..
                template = webRequest.PerformRequest(
                    service, "GetSessionTemplate",
                    new object[] { LoginManager.Instance.LoginSession_ID, session_ID }) as string;
            }
            catch (CanceledByUserException) {
                template = null;
            }
            // A null template, from a cancel or from a result that is not a string, shows the
            // access-denied message and caches nothing. The next request for that ID calls the
            // service again.
            if (template != null) {
                // Add cannot hit a duplicate key through GetSessionTemplateHTML, because that
                // method only calls here on a cache miss.
                sessionCache.Add(session_ID, template);
                return;
            }
            Common.ShowError(AddinResourceManager.GetString("msg_AccessDenied"));
        }
        public bool isEmptySession(string sessionCode)
        {
            bool result = false;
            // The match is case-sensitive and may occur anywhere in the code.
            if (!string.IsNullOrEmpty(sessionCode) && sessionCode.Contains("Empty"))
                result = true;
            return result;
        }
        public List<SessionTransportForReseller> GetSessionByVendorID( List<SessionTransportForReseller> sTransportList, int vendorID, bool isReseller)
        {
            // Clear empties the list object that the previous call returned, so a caller still
            // holding that result sees it emptied.
            if(this.vendorSessionList != null)
            this.vendorSessionList.Clear();

            vendorSessionList = FindSessionByVendorID(sTransportList, vendorID, isReseller );
            return vendorSessionList;
        }

        public Dictionary<int, SessionTransportForReseller> GetSessionDictByTypeID(List<SessionTransportForReseller> sTransportList, int typeID, int conCatID)
        {
            // Keys are 1-based positions after reversing the sorted list. With optionOrder values
            // 1, 2 and 3, key 1 holds the entry with optionOrder 3.
            Dictionary<int, SessionTransportForReseller> newSessionDict = new Dictionary<int, SessionTransportForReseller>();
            List<SessionTransportForReseller> tempSessionList = GetSessionListByTypeID(sTransportList, typeID, conCatID);
            tempSessionList.Reverse();
            // The same list that EmptySessionList hands out is cleared and refilled with the empty
            // sessions from this call only.
            if(EmptySessionList != null)
                EmptySessionList.Clear();
            int i = 1;
            foreach (SessionTransportForReseller sTransport in tempSessionList)
            {
                newSessionDict.Add(i, sTransport);
                if (isEmptySession(sTransport.Session_Code)) 
                    EmptySessionList.Add(sTransport);
                i++;
            }
            return newSessionDict;
        }




        /// <summary>
        /// Gets the session list by typeid.
        /// </summary>
        /// <param name="sList">List of session objects.</param>
        /// <param name="typeID">The type ID.</param>
        /// <returns></returns>
        public List<SessionTransportForReseller> GetSessionListByTypeID(List<SessionTransportForReseller> sList, int typeID, int conCatID)
        {
	        List<SessionTransportForReseller> newSessionsList = new List<SessionTransportForReseller>();
            try
            {
                List<SessionTransportForReseller> newList = new List<SessionTransportForReseller>();


                foreach (SessionTransportForReseller sTransport in sList)
                {
                    string[] sessionIDArry = sTransport.Session_ID.Split('=');
                    // An entry is matched by content category when String2Int32 gives a value
                    // above zero and the category differs from the type part before '='. For
                    // Session_ID "3=45", contentCategoryID "8" is compared with conCatID, while
                    // "3" or "0" falls back to comparing type 3 with typeID.
                    if (Common.String2Int32(sTransport.contentCategoryID.ToLower()) > 0 && !sTransport.contentCategoryID.ToLower().Equals(sessionIDArry[0].ToLower()))
                    {
                        if (sTransport.contentCategoryID.ToLower().Trim() == conCatID.ToString())
                        {
                            newList.Add(sTransport);
                        }                
                    }
                    else
                    {
                        // A type part that is not numeric makes Convert.ToInt32 throw. The catch
                        // then logs the error and returns an empty list, dropping matches already
                        // found.
                        if (Convert.ToInt32(sessionIDArry[0]) == typeID)
                        {
                            newList.Add(sTransport);
                        }
                    }
                }



                // Sorting happens in place on newList, and newList is what gets returned.
                newSessionsList = SortSessionsByOptionOrder(newList);

            }
            catch (Exception ex)
            {
                ApplicationLog.Add(this, LogSource.Method, "Error occured at cysaLin.Objects.SessionResellerManager.GetSessionListByTypeID()method" + ex.Message);
            }
            return newSessionsList;    
        }

        /// <summary>
        /// Same selection as the overload above, except both branches also require VendorPCID to
        /// equal vendorID.
        /// </summary>
        public List<SessionTransportForReseller> GetSessionListByTypeID(List<SessionTransportForReseller> sList, int vendorID, int typeID, int conCatID)
        {
            List<SessionTransportForReseller> newSessionsList = new List<SessionTransportForReseller>();
            try
            {
                List<SessionTransportForReseller> newList = new List<SessionTransportForReseller>();

                foreach (SessionTransportForReseller sTransport in sList)
                {
                    string[] sessionIDArry = sTransport.Session_ID.Split('=');
                    if (Common.String2Int32(sTransport.contentCategoryID.ToLower()) > 0 && !sTransport.contentCategoryID.ToLower().Equals(sessionIDArry[0].ToLower()))
                    {
                        if (sTransport.contentCategoryID.ToLower().Trim() == conCatID.ToString() &&
                          Convert.ToInt32(sTransport.VendorPCID) == vendorID)
                        {
                            newList.Add(sTransport);
                        }                
                    }
                    else
                    {
                        if (Convert.ToInt32(sessionIDArry[0]) == typeID && Convert.ToInt32(sTransport.VendorPCID) == vendorID)
                        {
                            newList.Add(sTransport);
                        }
                    }
                }



                newSessionsList = SortSessionsByOptionOrder(newList);

            }
            catch (Exception ex)
            {
                ApplicationLog.Add(this, LogSource.Method, "Error occured at cysaLin.Objects.SessionResellerManager.GetSessionListByTypeID()method" + ex.Message);
            }
            return newSessionsList;
        }

        public List<SessionTransportForReseller> SortSessionsByOptionOrder(
            List<SessionTransportForReseller> sTransportList)
        {
            // List.Sort is in place and not stable, so entries with equal optionOrder may change
            // relative order. A non-numeric optionOrder makes the comparison throw out of Sort.
            sTransportList.Sort(delegate(SessionTransportForReseller sTransport1, SessionTransportForReseller sTransport2)
                { return Convert.ToInt32(sTransport1.optionOrder).CompareTo(Convert.ToInt32(sTransport2.optionOrder)); });
            return sTransportList;
        }
        private List<SessionTransportForReseller> FindSessionByVendorID(List<SessionTransportForReseller> sList, int pcid, bool isReseller)
        {
            List<SessionTransportForReseller> newList;           
            // Resellers are matched on Reseller_ID and everyone else on VendorPCID. A non-numeric
            // value in the chosen field throws out of FindAll.
            if (isReseller)
                newList = sList.FindAll(delegate(SessionTransportForReseller s) { return Convert.ToInt32(s.Reseller_ID) == pcid; });
            else
                 newList = sList.FindAll(delegate(SessionTransportForReseller s) { return Convert.ToInt32(s.VendorPCID) == pcid; });
            return newList;           
        }
        	/// <summary>
        	/// Gets the session template from a session_cache - inits a new session if not in cache...
        	/// </summary>
        	/// <param name="session_ID">The session_ID.</param>
        	/// <returns></returns>
        public string GetSessionTemplateHTML(IWindowStatus parent, int session_ID) {
            // After a failed load the ID is still missing, so the indexer yields null and null is
            // returned.
            if (!sessionCache.Contains(session_ID)) {
                LoadSessionTemplateFromWebService(parent, session_ID);
            }
            return sessionCache[session_ID] as string;
        }
         
        /// <summary>
        /// Gets the session template for a session code.
        /// </summary>
        /// <param name="session_ID">The session ID.</param>
        /// <returns></returns>
        public string GetSessionTemplateHTML(IWindowStatus parent, string session_ID)
        {
            int sId = 0;
            // Reseller example: "3=45#7_2" splits into "3" and "45#7_2", then "45#7", then "45",
            // giving ID 45. A non-reseller code "3=45_2" gives "45" directly. A code with no '='
            // throws IndexOutOfRangeException.
            string[] sessionStr = session_ID.Split('=');
            string[] sessionList = sessionStr[1].Split('_');
            if (LoginManager.Instance.IsReseller) {
                sId = Common.String2Int32(sessionList[0].Split('#')[0]);
            } else {
                sId = Common.String2Int32(sessionList[0]);
            }
            return GetSessionTemplateHTML(parent, sId);               
        }

        public IList GetSessionTemplates(IWindowStatus parent, IList sessionIDs) {
            ArrayList ret = new ArrayList(sessionIDs.Count);
            for (int i = 0; i < sessionIDs.Count; i++) {
                // Each item must be a boxed int or the cast throws. Failed loads add null, so
                // results keep the input order.
                int session_ID = (int)sessionIDs[i];
                ret.Add(GetSessionTemplateHTML(parent, session_ID));
            }
            return ret;
        }

        #region Properties
        /// <summary>
        /// These properties return the live collections, so changes made by callers affect this
        /// manager's state.
        /// </summary>
        public List<SessionTransportForReseller> SessionTransportList
        {
            get { return sessionTransportList; }
        }
        public List<SessionTransportForReseller> EmptySessionList
        {
            get { return emptySessionList; }
        }
        public List<SessionTransportForReseller> VendorSessionList
        {
            get { return vendorSessionList; }
        }
        public SessionsList Sessions {
            get { return sessions; }
        }
        public Hashtable SessionsInternalData {
            get { return sessionsInternalData; }
        }
        #endregion	
    }
}
