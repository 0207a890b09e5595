/*
 * Fetches the logged-in user's signature data from a remote signature service and keeps it in a
 * lazily created shared instance. The private constructor runs four service calls in a fixed
 * order: current signature, whether the user has several signature banners, the banner list (only
 * when that flag is set) and the last chosen banner. Each call builds a fresh service proxy whose
 * URL is the base URL plus the signature path, and passes the login session ID. A user
 * cancellation is swallowed and leaves the target field as it was. The getters hand out the cached
 * results.
 */
using cysaLin.Exceptions;
using cysaLin.Properties;
using cysaLin.SignatureService;
using System.Collections.Generic;
using System.Linq;

namespace cysaLin.Objects
{
    /// <summary>
    /// Singleton patturn
    /// </summary>
    public class SignatureManager
    {
        /// <summary>
        /// Shared instance; stays null until an access happens while LoginManager reports a
        /// connection.
        /// </summary>
        private static SignatureManager instance;

        /// <summary>
        /// Current signature for the session; null until loaded, or when the service answer is not
        /// a UserSignature.
        /// </summary>
        UserSignature uSignature;
        UserSignature userLastSelectedSignature;
        bool isUserHasMultiSignBanner;
        List<UserSignature> uMultiSignBannerList;
        /// <summary>
        /// Filled from a second, separate request for the same list, so it is its own list rather
        /// than the same List object as uMultiSignBannerList.
        /// </summary>
        List<UserSignature> uMultiSignBannerListCopy;
        bool isUserLastSelectedSignBannerFound;

        /// <summary>
        /// Constructor
        /// </summary>
        private SignatureManager()
        {
            uMultiSignBannerList = new List<UserSignature>();
            uMultiSignBannerListCopy = new List<UserSignature>();

            LoadUserSignatureFromWebService();
            // Must run before the check below, because it sets isUserHasMultiSignBanner, which
            // decides whether the banner list is fetched at all.
            IsUserHasMultipleSignatures();

            if (isUserHasMultiSignBanner)
                LoadUserMultiSignatureBannerFromWebService();

            LoadUserLastSelectedSignatureBannerFromWebService();
        }
                
        /// <summary>
        /// Access can be controlled
        /// </summary>
        public static SignatureManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // One automatic login attempt is made before creating the instance; its
                    // argument is passed as true.
                    if (!LoginManager.Instance.IsConnected)
                    {                        
                        LoginManager.Instance.AutoLogin(true);                        
                    }
                    
                    // If the login attempt did not connect, no instance is built and the getter
                    // returns null, so callers must check the result.
                    if (LoginManager.Instance.IsConnected)                    
                        instance = new SignatureManager();
                }

                return instance;
            }
            set
            {
                // Setting null makes the next read rebuild the instance and run every service call
                // again.
                instance = value;
            }
        }
        
        /// <summary>
        /// Load the users hmtl signature from the webservice.
        /// </summary>
        /// <returns>Users signature</returns>
        public string LoadSimpleSignatureFromService()
        {
            string htmlSignature = string.Empty;
            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();    
            try
            {
                // Unlike the other loaders this uses PerformRequest rather than
                // PerformRequestWithoutMsg; the answer is read with "as string", so a non-string
                // answer yields null.
                htmlSignature = webRequest.PerformRequest(signatureService, "GetHtmlSignature", new object[] { LoginManager.Instance.LoginSession_ID }) as string;
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }
            
            // Each log line is written twice, once through Add and once through AddFlat.
            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.LoadSignatureFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.LoadSignatureFromWebservice()");

            return htmlSignature;
        }

       
        /// <summary>
        /// Load the users signature from the webservice.
        /// </summary>
        public void LoadUserSignatureFromWebService()
        {
            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();
            try
            {
                uSignature = webRequest.PerformRequestWithoutMsg(
                                signatureService,
                                "GetSignatureByUserSession",
                                new object[] { LoginManager.Instance.LoginSession_ID }) as UserSignature;
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }

            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.LoadUseSignatureFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.LoadUseSignatureFromWebService()");            
        }

        public void LoadUserMultiSignatureBannerFromWebService()
        {
            // Both lists are emptied first, so a cancelled request or an empty answer leaves them
            // empty rather than stale.
            uMultiSignBannerList.Clear();
            uMultiSignBannerListCopy.Clear();

            ApplicationLog.Add(this, LogSource.Method, "Enter SignatureManager.LoadUserMultiSignatureBannerFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SignatureManager.LoadUserMultiSignatureBannerFromWebService()");
            
            UserSignature[] uArray = null; 
            UserSignature[] uCopyArray = null;

            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();            
            try
            {
                // The same service method is called twice with the same session ID; the first
                // answer fills the main list and the second fills the copy.
                uArray = webRequest.PerformRequestWithoutMsg(signatureService, "GetAllHtmlSignatureByUserId", 
                    new object[] { LoginManager.Instance.LoginSession_ID }) as UserSignature[];
                
                uCopyArray = webRequest.PerformRequestWithoutMsg(signatureService, "GetAllHtmlSignatureByUserId",
                    new object[] { LoginManager.Instance.LoginSession_ID }) as UserSignature[];

                // The copy is only taken when the first answer has at least one entry; with a null
                // or empty first answer both lists stay empty, even if the second answer has
                // items.
                if (uArray != null && uArray.Length > 0)
                {
                    // ToList assigns a new List object, so a list reference obtained earlier from
                    // UserMultiSignBannerList points to the old list, which was cleared above.
                    uMultiSignBannerList = uArray.ToList();
                    // Without a second answer the copy list stays empty.
                    if (uCopyArray != null)
                        uMultiSignBannerListCopy = uCopyArray.ToList();
                }
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }
            
            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.LoadUserMultiSignatureBannerFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.LoadUserMultiSignatureBannerFromWebService()");

        }

        public void LoadUserLastSelectedSignatureBannerFromWebService()
        {
            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();            
            try
            {
                userLastSelectedSignature = webRequest.PerformRequestWithoutMsg(signatureService, "GetUserLastSelectedSignature",
                    new object[] { LoginManager.Instance.LoginSession_ID }) as UserSignature;
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }        
            
            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.LoadUserUserLastSelectedSignatureBannerFromWebService()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.LoadUserUserLastSelectedSignatureBannerFromWebService()");
        }
        
        /// <summary>
        /// Sends the chosen banner ID with the session ID to the service and ignores whatever the
        /// request returns.
        /// </summary>
        public void SaveSelectedSignatureBanner(int signBannerId)
        {
            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();            
            try
            {
                // The service stores signBannerId as the user's last choice. The local
                // userLastSelectedSignature is not changed here, so call
                // LoadUserLastSelectedSignatureBannerFromWebService to refresh it.
                webRequest.PerformRequestWithoutMsg(signatureService, "SaveUserLastSelectedSignature", 
                    new object[] { LoginManager.Instance.LoginSession_ID, signBannerId});
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }

            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.SaveSelectedSignatureBanner()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.SaveSelectedSignatureBanner()");
        }

        public bool IsUserHasMultipleSignatures()
        {
            ReturnSignature signatureService = new ReturnSignature();
            signatureService.Url = Settings.Default.BASE_URL + Settings.Default.URL_ReturnSignature;

            WebRequestManager webRequest = new WebRequestManager();
            try
            {
                // The answer is unboxed straight to bool; if the request is cancelled the flag
                // keeps its earlier value, which is false on first construction, and that value is
                // returned.
                isUserHasMultiSignBanner = (bool)webRequest.PerformRequestWithoutMsg(signatureService, "IsUserHasMultipleSignatures",
                    new object[] { LoginManager.Instance.LoginSession_ID });
            }
            catch (CanceledByUserException)
            {
                //Retreving signature service
            }
            
            ApplicationLog.Add(this, LogSource.Method, "Exit SignatureManager.IsUserHasMultipleSignatures()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SignatureManager.IsUserHasMultipleSignatures()");

            return isUserHasMultiSignBanner;
        }

        /// <summary>
        /// Reflects the last load only; SaveSelectedSignatureBanner does not update it.
        /// </summary>
        public UserSignature UserLastSelectedSignature
        {
            get { return userLastSelectedSignature; }
        }

        public UserSignature UserCurrentSignature
        {
            get { return uSignature; }
        }

        public bool IsUserHasMultiSignBanner
        {
            get { return isUserHasMultiSignBanner; }
        }

        /// <summary>
        /// Returns the live list itself, so changes made by callers affect the cached data until
        /// the next reload replaces it.
        /// </summary>
        public List<UserSignature> UserMultiSignBannerList
        {
            get { return uMultiSignBannerList; }
        }

        /// <summary>
        /// Same data as UserMultiSignBannerList but held in a separate list, so changes to one list
        /// do not show in the other.
        /// </summary>
        public List<UserSignature> UserMultiSignBannerListCopy
        {
            get { return uMultiSignBannerListCopy; }
        }
    }
}
