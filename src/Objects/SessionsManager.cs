/*
 * Keeps one shared, lazily created catalogue of sessions fetched from the sessions web service,
 * together with a cache of session template HTML. Creating the instance loads the session list at
 * once, filling a title lookup keyed by session id and a flat list of every returned transport.
 * Callers filter that list by content category with GetSessionListByTypeID, order it by option
 * order, and turn it into a numbered dictionary with GetSessionDict. GetSessionDict also rebuilds
 * the shared empty-session list as a side effect. Templates are fetched only on first request for
 * an id and reused from the cache afterwards.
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
    public class SessionsManager
    {
            #region Fields
        /// <summary>
        /// Template HTML keyed by integer session id; only successful fetches are stored, so an id
        /// whose fetch failed or was cancelled is requested again on the next call.
        /// </summary>
        private Hashtable sessionCache;
        /// <summary>
        /// Title per Session_ID, holding one entry per distinct id even when the service returns
        /// duplicates.
        /// </summary>
        private SessionsList sessions;

        private static SessionsManager instance;

        /// <summary>
        /// Every transport the service returned, duplicates included, in service order.
        /// </summary>
        private List<SessionTransport> sessionTransportList;
        /// <summary>
        /// Cleared and refilled by each GetSessionDict call; the property hands out this same
        /// instance, so a list a caller holds changes with later calls.
        /// </summary>
        private List<SessionTransport> emptySessionList;

    
    
        #endregion Fields


        #region Constructors and Destructors
        /// <summary>
        /// The web request runs inside the constructor, so the first read of Instance waits for the
        /// session list to load.
        /// </summary>
        private SessionsManager()
        {
            sessions = new SessionsList();
            sessionTransportList = new List<SessionTransport>();
            emptySessionList = new List<SessionTransport>();
            sessionCache = new Hashtable();

            LoadSessionListFromWebservice();
            
        }

        #endregion Constructors and Destructors

        


        #region Properties

        /// <summary>
        /// Builds the instance on first read; assigning null makes the next read construct a new
        /// one, which reloads the list from the service.
        /// </summary>
        public static SessionsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SessionsManager();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }
        public List<SessionTransport> SessionTransportList
        {
            get
            {
                return sessionTransportList;
            }
        }
        public List<SessionTransport> EmptySessionList
        {
            get
            {
                return emptySessionList;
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


        #region Methods

       #region Private Methods
        private void LoadSessionListFromWebservice()
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter SessionsManager.LoadSessionListFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SessionsManager.LoadSessionListFromWebservice()");
            sessions.Clear();

            SessionsService.SessionsService service = new SessionsService.SessionsService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_SessionsService;

            WebRequestManager request = new WebRequestManager(AddinResourceManager.GetString("title_LoadingSessions"));
            SessionTransport[] s = null;
            try
            {
                // Only a user cancel is caught; it leaves s null, so both lists stay empty and no
                // error is shown.
                s = request.PerformRequest(service, "GetAllSessionsForSolvoMex", LoginManager.Instance.LoginSession_ID) as SessionTransport[];
            }
            catch (CanceledByUserException)
            {
            }

            if (s != null)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    // The cleaned title is written back into the transport, so the lookup and the
                    // transport list carry the same text.
                    string title = Common.Dirty(s[i].Title);
                    s[i].Title = title;
                    // Guards against adding the same id twice to the lookup, while the transport
                    // list below still receives every item.
                    if (!sessions.Contains(s[i].Session_ID))
                    {
                        sessions.Add(s[i].Session_ID, s[i].Title);
                    }
                    sessionTransportList.Add(s[i]);
                }
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManager.LoadSessionListFromWebservice()");
        }

        private void LoadSessionTemplateFromWebService(IWindowStatus parent, int session_ID)
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter SessionsManager.LoadSessionTemplateFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SessionsManager.LoadSessionTemplateFromWebService()");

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
                // The caller has already checked Contains, so this Add does not meet an existing
                // key.
                sessionCache.Add(session_ID, template);
            }
            else
            {
                // A cancelled request also ends up here, because it too leaves template null.
                Common.ShowError(AddinResourceManager.GetString("msg_AccessDenied"));
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit SessionsManager.LoadSessionTemplateFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SessionsManager.LoadSessionTemplateFromWebService()");
        }
        #endregion Private Methods
        public bool isEmptySession(string sessionCode)
        {
            bool found = false;

            // The match is a case-sensitive substring test: "Empty_1" counts, "empty" does not,
            // and null or "" give false.
            if (!(String.IsNullOrEmpty(sessionCode)) && (sessionCode.Contains("Empty")))
            {
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Keys count down from 100 over the reversed, option-ordered list, so the highest option
        /// order gets 100; for option orders 1, 2, 3 the keys are 100→3, 99→2, 98→1.
        /// </summary>
        public Dictionary<int, SessionTransport> GetSessionDict(List<SessionTransport> sTransportList, int typeID, int conCatID)
        {
            Dictionary<int, SessionTransport> sessionDict = new Dictionary<int, SessionTransport>();

            List<SessionTransport> tempSessions = GetSessionListByTypeID(sTransportList, typeID,conCatID);
            tempSessions.Reverse();

            // Rebuilt only from the sessions that go into this dictionary.
            EmptySessionList.Clear();

            int key = 100;
            foreach (SessionTransport sTransport in tempSessions)
            {
                sessionDict.Add(key, sTransport);
                if (isEmptySession(sTransport.Session_Code))
                {
                    EmptySessionList.Add(sTransport);
                }
                key--;
            }
            return sessionDict;
        }


        /// <summary>
        /// A session is kept when its contentCategoryID is positive, differs from the text before
        /// '=' in Session_ID, and equals conCatID after trimming; typeID takes no part in the
        /// filter. Example: Session_ID "3=17", category "9", conCatID 9 passes all three tests.
        /// </summary>
        public List<SessionTransport> GetSessionListByTypeID(List<SessionTransport> sList, int typeID, int conCatID)
        {
            List<SessionTransport> outList = new List<SessionTransport>();
            try
            {
                List<SessionTransport> tempList = new List<SessionTransport>();
                foreach (SessionTransport sTransport in sList)
                {
                    string[] tempString = sTransport.Session_ID.Split('=');
                    if ((Common.String2Int32(sTransport.contentCategoryID.ToLower()) > 0) && (!(sTransport.contentCategoryID.ToLower()).Equals(tempString[0].ToLower())))
                    {
                        if(sTransport.contentCategoryID.ToLower().Trim() == conCatID.ToString())
                        {
                            tempList.Add(sTransport);
                        }
                    }
                }
                // Any exception inside the loop skips this assignment, so the method then returns
                // an empty list after logging.
                outList = SortSessionsByOptionOrder(tempList);
            }
            catch (Exception ex)
            {
                ApplicationLog.Add(this, LogSource.Method, "Error occured at cysaLin.Objects.SessionsManager.GetSessionListByTypeID() method" + ex.Message);
                ApplicationLog.AddFlat(this, LogSource.Exception, "SessionsManager.GetSessionListByTypeID() method :" + Common.GetFirstException(ex));
            }
            return outList;
        }
        /// <summary>
        /// Sorting Sessions List by OptionOrder
        /// </summary>
        /// <param name="sTransportList">Sessions List</param>
        public List<SessionTransport> SortSessionsByOptionOrder(List<SessionTransport> sTransportList)
        {
            // Sorts the given list in place and returns that same instance; List.Sort is not
            // stable, so sessions with equal option order may come out in any order.
            sTransportList.Sort(delegate(SessionTransport sTransport1, SessionTransport sTransport2)
                 {
                     return Convert.ToInt32(sTransport1.optionOrder).CompareTo(Convert.ToInt32(sTransport2.optionOrder));
                 });

            return sTransportList;
        }
        #region Public Methods
        /// <summary>
        /// Returns null when the fetch fails or is cancelled, since nothing is cached for that id.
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

            // Takes the text between the first '=' and the next '_': "5=42_abc" becomes "42_abc",
            // then "42", giving 42.
            sessionId = Common.String2Int32(session_ID.Split('=')[1].Split('_')[0]);
            return GetSessionTemplateHTML(parent, sessionId);
        }

        /// <summary>
        /// Each element must be a boxed int; the result keeps the input order and holds null for
        /// any id whose template could not be loaded.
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
