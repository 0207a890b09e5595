/*
 * Holds the session catalogue for manual resellers as one shared, lazily created instance, fed
 * from the sessions web service and paired with a cache of template HTML. Loading happens in the
 * constructor and asks the service only when the logged-in user is a manual reseller. Each session
 * is registered under a composite "id#company" key, using the owning company or, when there is
 * none, the login's parent company. Callers narrow the transport list by vendor or by type and
 * category, and a numbered dictionary also refreshes the shared empty-session list. Templates are
 * fetched per integer id on first use and served from the cache after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Text;
using cysaLin;
using cysaLin.Exceptions;
using cysaLin.SessionsService;
using cysaLin.Properties;
namespace cysaLin.Objects
{
    public class SessionsManualManager
    {
        #region Fields
        /// <summary>
        /// Template HTML keyed by integer session id; filled only by successful fetches, so failed
        /// or cancelled ids are retried on later calls.
        /// </summary>
        private Hashtable sessionCache;
        /// <summary>
        /// Titles keyed by the composite "Session_ID#company id" string built during loading.
        /// </summary>
        private SessionsList sessions;

        private static SessionsManualManager instance;

        /// <summary>
        /// Every transport returned by the service, in service order.
        /// </summary>
        private List<SessionTransPortForManualReseller> sessionTransportList;
        /// <summary>
        /// Rebuilt by each GetSessionDictByTypeID call; the property returns this same instance.
        /// </summary>
        private List<SessionTransPortForManualReseller> emptySessionList;

        /// <summary>
        /// Not set by the constructor, so it stays null until GetSessionByVendorID first runs.
        /// </summary>
        private List<SessionTransPortForManualReseller> vendorSessionList;
        #endregion Fields

        #region Constructors and Destructors
        private SessionsManualManager()
        {
            sessions = new SessionsList();
            sessionCache = new Hashtable();
            sessionTransportList = new List<SessionTransPortForManualReseller>();
            emptySessionList = new List<SessionTransPortForManualReseller>();

            // Runs the service request during construction, so the first read of Instance waits
            // for it.
            LoadSessionListFromWebservice();
        }
        #region Properties
        /// <summary>
        /// Created on first read; assigning null makes the next read build a fresh instance and
        /// reload from the service.
        /// </summary>
        public static SessionsManualManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SessionsManualManager();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public List<SessionTransPortForManualReseller> SessionTransportList
        {
            get
            {
                return sessionTransportList;
            }
        }

        public List<SessionTransPortForManualReseller> EmptySessionList
        {
            get
            {
                return emptySessionList;
            }
        }

        public List<SessionTransPortForManualReseller> VendorSessionList
        {
            get
            {
                return vendorSessionList;
            }
        }
        
        public SessionsList Sessions
        {
            get
            {
                return sessions;
            }
        }
        #endregion Properties
        #endregion Constructors and Destructors
        #region Methods


        #region Private Methods
        private void LoadSessionListFromWebservice()
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter SessionsManualManager.LoadSessionListFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SessionsManualManager.LoadSessionListFromWebservice()");
            sessions.Clear();

            SessionsService.SessionsService service = new SessionsService.SessionsService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_SessionsService;

            WebRequestManager request = new WebRequestManager(AddinResourceManager.GetString("title_LoadingSessions"));
            SessionTransPortForManualReseller[] s = null;
            try
            {
                // For a user who is not a manual reseller no request is made, s stays null and
                // both collections stay empty.
                if (LoginManager.Instance.IsManualReseller)
                {
                    s = request.PerformRequest(service, "GetAllManualResellerSessionsForSolvoMex", LoginManager.Instance.LoginSession_ID) as SessionTransPortForManualReseller[];
                }
            }
            catch (CanceledByUserException)
            {
            }

            string sessionTitle = string.Empty;
            string _sessionID = string.Empty;

            if (s != null)
            {
                if (s != null)
                {
                    for (int i = 0; i < s.Length; i++)
                    {
                        // Empty, null, DBNull text (an empty string), -1 and 0 all count as having
                        // no owner; the checks run left to right, so the string forms are tested
                        // before any Convert.ToInt32 call.
                        if ((s[i].OwnerPCID == string.Empty) || (s[i].OwnerPCID == DBNull.Value.ToString()) || (s[i].OwnerPCID == null) || (Convert.ToInt32(s[i].OwnerPCID) == -1) || (Convert.ToInt32(s[i].OwnerPCID) == 0))
                        {
                            // With no owner the parent company id from the login is used:
                            // Session_ID "2=15" and parent company 4 give the key "2=15#4".
                            _sessionID = s[i].Session_ID + "#" + LoginManager.Instance.ParentCompany_ID.ToString();
                            sessionTitle = s[i].Title + "#" + LoginManager.Instance.ParentCompany_ID.ToString();
                        }
                        else if (Convert.ToInt32(s[i].OwnerPCID) > 0)
                        {
                            // A positive owner is used directly: Session_ID "2=15" with OwnerPCID
                            // "8" gives "2=15#8", and the title gets the same suffix.
                            _sessionID = s[i].Session_ID + "#" + s[i].OwnerPCID;
                            sessionTitle = s[i].Title + "#" + s[i].OwnerPCID;
                        }

                        sessions.Add(_sessionID, sessionTitle);
                        sessionTransportList.Add(s[i]);
                    }
                }
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManualManager.LoadSessionListFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManualManager.LoadSessionListFromWebservice()");
        }

        private void LoadSessionTemplateFromWebService(IWindowStatus parent, int session_ID)
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter SessionsManualManager.LoadSessionTemplateFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SessionsManualManager.LoadSessionTemplateFromWebService()");

            SessionsService.SessionsService service = new SessionsService.SessionsService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_SessionsService;

            WebRequestManager request = new WebRequestManager(parent, AddinResourceManager.GetString("title_LoadingTemplate"));
            string template = null;
            try
            {
                template = request.PerformRequest(service, "GetSessionTemplate", LoginManager.Instance.LoginSession_ID, session_ID) as string;
            }
            catch (CanceledByUserException)
            {
            }

            if (template != null)
            {
                sessionCache.Add(session_ID, template);
            }
            else
            {
                Common.ShowError(AddinResourceManager.GetString("msg_AccessDenied"));
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManualManager.LoadSessionTemplateFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManualManager.LoadSessionTemplateFromWebService()");

        }
        #endregion Private Methods

        /// <summary>
        /// Case-sensitive substring test for "Empty"; null or "" gives false.
        /// </summary>
        public bool isEmptySession(string sessionCode)
        {
            bool found = false;

            if (!(String.IsNullOrEmpty(sessionCode)) && (sessionCode.Contains("Empty")))
            {
                found = true;
            }
            return found;
        }
        /// <summary>
        /// The previous vendor list is cleared before being replaced, so a caller still holding the
        /// old list sees it emptied.
        /// </summary>
        public List<SessionTransPortForManualReseller> GetSessionByVendorID(List<SessionTransPortForManualReseller> sTransportList, int vendorID)
        {
            if (vendorSessionList != null)
            {
                vendorSessionList.Clear();
            }
            vendorSessionList = FindSessionByVendorID(sTransportList, vendorID);
            return vendorSessionList;
        }
        /// <summary>
        /// Keys count up from 1 over the reversed, option-ordered list, so the highest option order
        /// gets key 1; option orders 1, 2, 3 yield 1→3, 2→2, 3→1.
        /// </summary>
        public Dictionary<int, SessionTransPortForManualReseller> GetSessionDictByTypeID(List<SessionTransPortForManualReseller> sTransportList, int typeID, int conCatID)
        {
            Dictionary<int, SessionTransPortForManualReseller> sessionDict = new Dictionary<int, SessionTransPortForManualReseller>();

            List<SessionTransPortForManualReseller> tempSessions = GetSessionListByTypeID(sTransportList, typeID,conCatID);
            tempSessions.Reverse();

            // The null check only matters if a replacement instance left the list unset; the
            // constructor always creates it.
            if(EmptySessionList !=null)
            {
                EmptySessionList.Clear();
            }

            int key = 1;
            foreach (SessionTransPortForManualReseller sTransport in tempSessions)
            {
                sessionDict.Add(key, sTransport);
                if (isEmptySession(sTransport.Session_Code))
                {
                    EmptySessionList.Add(sTransport);
                }
                key++;
            }
            return sessionDict;
        }
        /// <summary>
        /// Sessions with a positive contentCategoryID that differs from the text before '=' are
        /// kept when that category equals conCatID; all other sessions are kept when the text
        /// before '=' parses to typeID. Example: category "0", Session_ID "4=12", typeID 4 takes
        /// the second branch and is kept.
        /// </summary>
        private List<SessionTransPortForManualReseller> GetSessionListByTypeID(List<SessionTransPortForManualReseller> sList, int typeID, int conCatID)
        {
            List<SessionTransPortForManualReseller> outList = new List<SessionTransPortForManualReseller>();
            try
            {
                List<SessionTransPortForManualReseller> tempList = new List<SessionTransPortForManualReseller>();
                foreach (SessionTransPortForManualReseller sTransport in sList)
                {
                    string[] tempString = sTransport.Session_ID.Split('=');
                    if ((Common.String2Int32(sTransport.contentCategoryID.ToLower()) > 0) && (!(sTransport.contentCategoryID.ToLower()).Equals(tempString[0].ToLower())))
                    {
                        if (sTransport.contentCategoryID.ToLower().Trim() == conCatID.ToString())
                        {
                            tempList.Add(sTransport);
                        }
                    }
                    else if (Convert.ToInt32(tempString[0]) == typeID)
                    {
                        tempList.Add(sTransport);
                    }
                }
                outList = SortSessionsByOptionOrder(tempList);
            }
            catch (Exception ex)
            {
                // The error is logged and the empty outList is returned, because the sorted list
                // is assigned only after the loop completes.
                ApplicationLog.Add(this, LogSource.Method, "Error occured at cysaLin.Objects.SessionResellerManager.GetSessionListByTypeID()" + "method" + ex.Message);
            }
            return outList;
        }
        /// <summary>
        /// Sorting Sessions List by OptionOrder
        /// </summary>
        /// <param name="sTransportList">Sessions List</param>
        public List<SessionTransPortForManualReseller> SortSessionsByOptionOrder(List<SessionTransPortForManualReseller> sTransportList)
        {
            // Sorts the passed list in place and returns the same instance; equal option orders
            // have no fixed relative order.
            sTransportList.Sort(delegate(SessionTransPortForManualReseller sTransport1, SessionTransPortForManualReseller sTransport2)
            {
                return Convert.ToInt32(sTransport1.optionOrder).CompareTo(Convert.ToInt32(sTransport2.optionOrder));
            });
            return sTransportList;
        }

        /// <summary>
        /// Only transports with a non-empty OwnerPCID whose integer value equals pcid are returned;
        /// unowned sessions are never included.
        /// </summary>
        private List<SessionTransPortForManualReseller> FindSessionByVendorID(List<SessionTransPortForManualReseller> sList, int pcid)
        {
            List<SessionTransPortForManualReseller> outList = new List<SessionTransPortForManualReseller>();
            foreach (SessionTransPortForManualReseller sTransport in sList)
            {
                if (!string.IsNullOrEmpty(sTransport.OwnerPCID) && (Convert.ToInt32(sTransport.OwnerPCID) == pcid))
                {
                    outList.Add(sTransport);
                }
            }
            return outList;
        }

        #region public Methods
        /// <summary>
        /// Returns null when nothing could be loaded for the id, because failures are not cached.
        /// </summary>
        public string GetSessionTemplateHTML(IWindowStatus parent, int session_ID)
        {
            if (!sessionCache.Contains(session_ID))
            {
                LoadSessionTemplateFromWebService(parent, session_ID);
            }

            return sessionCache[session_ID] as string;
        }
        public string GetSessionTemplateHTML(IWindowStatus parent, string session_ID)
        {
            int sessionId = 0;

            // Keeps the text between the first '=' and the next '_'.
            string[] sessionIdParts = session_ID.Split('=')[1].Split('_');
            if (LoginManager.Instance.IsManualReseller)
            {
                // Manual-reseller ids carry the "#company" suffix, so "5=42#7_x" reduces to "42#7"
                // and then to "42", giving 42.
                sessionId = Common.String2Int32(sessionIdParts[0].Split('#')[0]);
            }
            else
            {
                sessionId = Common.String2Int32(sessionIdParts[0]);
            }
            return GetSessionTemplateHTML(parent, sessionId);
        }

        /// <summary>
        /// Expects boxed ints; templates come back in input order, with null for ids whose fetch
        /// failed.
        /// </summary>
        public IList GetSessionTemplates(IWindowStatus parent,IList sessionIDs)
        {
            ArrayList templates = new ArrayList(sessionIDs.Count);
            for (int i = 0; i < sessionIDs.Count; i++)
            {
                int id = (int) sessionIDs[i];
                templates.Add(GetSessionTemplateHTML(parent,id));
            }

            return templates;
        }
        #endregion Public Methods
        #endregion Methods
    }
}
