/*
 * Process-wide static state for the add-in: the Outlook application and its MAPI namespace,
 * composer and template flags, selected sessions and templates, and settings read from disk and
 * the registry. Settings come from the appSettings section of solvoMexOutlookAddin.config in
 * InstallPath, loaded once through AssemblyConfig and wrapped in EncryptedNameValueCollection;
 * each typed getter falls back to a default when its key is missing or unparsable. The install
 * path, the environment checks and the config collection are computed on first read and cached,
 * while the log and data folders are created on demand. HostApplication must be set before
 * MapiNameSpace returns anything, and Dispose releases both COM objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Threading;
using System.Reflection;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class Config
    {
        /// <summary>
        /// Mail item being composed; set and read through ComposerMailItem.
        /// </summary>
        private static MailItem _mailItem;
        private static Microsoft.Office.Interop.Outlook.Application hostApplication;
        private static NameSpace mapiNameSpace;

        /// <summary>
        /// Null until InstallPath first runs; both of its branches assign a string, so it stays set
        /// afterwards.
        /// </summary>
        private static string installPath = null;

        /// <summary>
        /// Null until AssemblyConfig is first read; after that it is never null, even when loading
        /// fails.
        /// </summary>
        private static NameValueCollection assemblyConfig = null;

        static private bool isConnectedToLocalhost;
        /// <summary>
        /// Each Checked flag makes the matching URL test run once per process; the result field
        /// means something only once its flag is true.
        /// </summary>
        static private bool isConnectedToLocalhostChecked = false;
        static private bool isConnectedToStaging;
        static private bool isConnectedToStagingChecked = false;



        /// <summary>
        /// Compared with the proxy chosen for it in Common.CheckIsProxySettingEnabled to tell
        /// whether a proxy is in use.
        /// </summary>
        public const string SITE_URL = "https://www.mail-portal.example/";

        //Sets insert signature block flag, true means to add the signature block.
        private static bool _isInsertSignBlock = false;
        //Sets insert signature block flag, true means to add the signature block.
        public static bool IsSignatureInsertRequired = true;
        private static bool _isSignVisible = false;
        private static bool _isLastSelectedSignatureInComposer = false;
        private static int _lastSelectedSignatureId = 0;
        private static bool _isUserHasMultiSign = false; //applicable for cpro user

        private static Dictionary<string, string> removeSessionDict = new Dictionary<string, string>();//to remove sessions informations  - sent and N/A - sessions only.
        #region Selected Sessions

        private static List<SessionTransportForReseller> _sessionTransportPreList;
        private static List<SessionTransport> _vendorSessionTransportPreList;

        #endregion

        #region Emailtemplate
        private static bool isTemplateInComposer = false;
        private static bool isNewsLetterInComposer = false;
        #endregion

        #region Email composer (Reply, Replytall, Reply Forward) Related Properties

        #region Attached SolvoMex session list with composer mail.
        public static ArrayList mailComposerList;
        public static List<MailComposerConfigration> mailComposerConfigrationList;
        public static Queue<Guid> QueueMailComposerIds = new Queue<Guid>();
       #endregion
        #endregion


        #region Email Template Related
        private static List<Template> _addedTemplatesList = new List<Template>();

        private static bool _isRibbonSolvoMexClicked = false;

        #endregion
        
        

        /// <summary>
        /// Private; every member is static.
        /// </summary>
        private Config()
        {

        }

        public static bool IsUserHasMultiSign
        {
            get { return _isUserHasMultiSign; }
            set { _isUserHasMultiSign = value; }
        }

        public static bool IsLastSelectedSignatureInComposer
        {
            get { return _isLastSelectedSignatureInComposer; }
            set { _isLastSelectedSignatureInComposer = value; }

        }

        /// <summary>
        /// It stores the last selected signature in the email composer.
        /// </summary>
        public static int LastSelectedSignatureId
        {
            get { return _lastSelectedSignatureId; }
            set { _lastSelectedSignatureId = value; }
        }

        /// <summary>
        /// this is related to send a session email - is ribbon clicked or not
        /// </summary>
        public static bool IsRibbonSolvoMexClicked
        {
            get { return _isRibbonSolvoMexClicked; }
            set { _isRibbonSolvoMexClicked = value; }
        }

        /// <summary>
        /// it set the weather the signblock add on not.
        /// 
        /// </summary>
        public static bool IsInsertSignatureBlock
        {
            get { return _isInsertSignBlock; }
            set { _isInsertSignBlock = value; }
        }

        /// <summary>
        /// it is the sessions which user can remove from the session list
        /// </summary>
        public static Dictionary<string, string> RemoveSessionDict
        {
            get { return removeSessionDict; }
            set { removeSessionDict = value; }
        }

        #region Email composer (Reply, Replytall, Reply Forward) Related Properties

        public static ArrayList ActiveMailComposerList
        {
            get
            {
                return mailComposerList;
            }
            set
            {
                mailComposerList = value;
            }
        }

        public static List<MailComposerConfigration> MailComposerConfigrationList
        {
            get
            {
                return mailComposerConfigrationList;

            }
            set
            {
                mailComposerConfigrationList = value;
            }
        }

        public static bool IsNewsLetterInComposer
        {
            get { return isNewsLetterInComposer; }
            set { isNewsLetterInComposer = value; }
        }


        public static bool IsTemplateInComposer
        {
            get
            {
                return isTemplateInComposer;
            }
            set
            {
                isTemplateInComposer = value;
            }
        }
        #endregion


        /// <summary>
        /// Gets or sets selected session transports(prepared to inset in the composer).
        /// </summary>
        public static List<cysaLin.SessionsService.SessionTransportForReseller> SelectedListItem
        {
            // The getter returns the stored list itself, so callers that change it change the
            // shared state; it is null until assigned.
            get { return _sessionTransportPreList; }
            set
            {
                _sessionTransportPreList = value;
            }
        }

        public static List<SessionTransport> SelectedVendorSessionListItem
        {
            get { return _vendorSessionTransportPreList; }
            set
            {
                _vendorSessionTransportPreList = value;
            }
        }

        /// <summary>
        /// Gets or sets selected templates(add templates button).
        /// We add the html text for at left corner pop up template
        /// </summary>
        public static List<Template> InsertedTemplatesList
        {
            // Starts as an empty list, unlike the session lists, which stay null until assigned.
            get { return _addedTemplatesList; }
            set
            {
                _addedTemplatesList = value;
            }
        }

        /// <summary>
        /// to set and get outlook application
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.Application HostApplication
        {
            get { return hostApplication; }
            set
            {
                // Setting fetches the MAPI namespace at once, so MapiNameSpace stays null until
                // this runs; assigning null throws.
                hostApplication = value;
                mapiNameSpace = hostApplication.GetNamespace("MAPI");
            }
        }

        public static NameSpace MapiNameSpace
        {
            get { return mapiNameSpace; }
        }

        /// <summary>
        /// Gets or sets consumer mail item in composer.
        /// </summary>
        public static MailItem ComposerMailItem   // Email compsoser 
        {
            get { return _mailItem; }
            set { _mailItem = value; }
        }

        public static bool IsReply
        {
            get { return _isReply; }
            set { _isReply = value; }
        }
        #region Config Globals
        private static bool _isReply = false;
        /// <summary>
        /// Path to the package installation (C:\Program Files\cysaLin).
        /// </summary>
        public static string InstallPath
        {
            get
            {
                // The HKCU key is created if absent, and an empty or missing InstallPath value
                // falls back to the folder of the executing assembly. The fallback unescapes the
                // CodeBase path (%20 becomes a space) and keeps everything up to and including the
                // last "/", so the result ends with a separator, which UpdaterPath relies on.
                if (installPath == null)
                {
                    RegistryKey hkcuKey = Registry.CurrentUser.CreateSubKey(RegistryKeyName);
                    installPath = (string)hkcuKey.GetValue("InstallPath", string.Empty);
                    if (string.IsNullOrEmpty(installPath))
                    {
                        Uri uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                        string path = Uri.UnescapeDataString(uri.AbsolutePath);
                        int i = path.LastIndexOf(@"/");
                        installPath = path.Substring(0, i + 1);
                    }
                    hkcuKey.Close();
                }
                return installPath;
            }
        }

        /// <summary>
        /// Path to the updater (OfficeAddInPath\solvoMexUpdater.exe).
        /// </summary>
        public static string UpdaterPath
        {
            get { return InstallPath + @"solvoMexUpdater.exe"; }
        }

        /// <summary>
        /// Path to the log files(DataDirectory\\Log\\)
        /// </summary>
        public static string LogPath
        {
            get
            {
                // Creates the folder on first use, so callers can write into it directly.
                string logPath = LocalApplicationDataPath + "Log\\";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }
                return logPath;
            }
        }
        #endregion

        #region Data
        static public string GetDataDirectory()
        {
            string filePath = string.Empty;
                    
            // GetDirectoryName turns the CodeBase URI into a path prefixed with "file:\";
            // stripping that prefix leaves a local folder. If that folder does not exist, the
            // unstripped result is returned.
            filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase).Replace(@"file:\", "");
            if (!Directory.Exists(filePath))
            {                
                filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            }
            return filePath;
        }

        /// <summary>
        /// Path to the manifest file, where the modified mime settings are located.
        /// </summary>
        public static string ManifestURI
        {
            get
            {
                string manifestURI;
                // Reads the fifth entry by position, not by key, so the order of keys in the
                // config file matters; fewer than five entries give an empty string. The value
                // must be in Common.Encrypt's digit form; an empty value decodes to an empty
                // string.
                manifestURI = AssemblyConfig.Count > 4 ? AssemblyConfig[4] : string.Empty;

                if (string.IsNullOrEmpty(manifestURI))
                {
                    ApplicationLog.Add(null, LogSource.Property, "ManifestUri is empty or null.");
                }
                 manifestURI = Common.Decrypt(manifestURI);
                return manifestURI;
            }
        }

        /// <summary>
        /// Path to current users Application Data(eg: \Users\userName\AppData\Local\Sample Vendor\solvoMexOutlookAddin)
        /// </summary>
        static public string LocalApplicationDataPath
        {
            get
            {
                // Built on the per-user local application data folder and created if missing, so
                // LogPath can nest inside it.
                string appDataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Sample Vendor\solvoMexOutlookAddin\";
                if (!Directory.Exists(appDataPath))
                {
                    Directory.CreateDirectory(appDataPath);
                }
                return appDataPath;
            }
        }

        /// <summary>
        /// Getter to weather the logging file is enabled or not.
        /// </summary>
        public static LogLevel ApplicationLogLevel
        {
            get
            {
                // Defaults to Detailed; a value Enum.Parse rejects is ignored, and the parse here
                // is case-sensitive.
                LogLevel logLevel = LogLevel.Detailed;
                string logValue = AssemblyConfig["LogLevel"];
                if (logValue!=null)
                {
                    try
                    {
                        logLevel = (LogLevel)Enum.Parse(typeof(LogLevel), logValue);
                    }
                    catch { }
                }
                return logLevel;
            }
        }

        /// <summary>
        /// Getter to weather the error is show to end user or not.
        /// </summary>
        public static bool ShowError
        {
            get
            {
                bool showError = false;
                string showErrorValue = AssemblyConfig["ShowError"];
                // Only "true" in any letter case turns errors on; any other value, or a missing
                // key, keeps them hidden.
                if (showErrorValue != null && showErrorValue.ToUpper() == "TRUE")
                {
                    showError = true;
                }
                return showError;
            }
        }
	    #endregion

        #region Timeout
        private const int DefaultTimeout = 100;
        /// <summary>
        /// Get the connnection timeout value from config value.
        /// </summary>
        public static int Timeout
        {
            get
            {
                // A missing or non-numeric Timeout keeps 100.
                int timeout = DefaultTimeout;
                string timeoutValue = AssemblyConfig["Timeout"];
                if (timeoutValue != null)
                {
                    try
                    {
                        timeout = Convert.ToInt32(timeoutValue);
                    }
                    catch
                    {
                    }
                }
                return timeout;
            }
        }
        #endregion

        #region UpdaterInterval
        private const int DefaultUpdaterInterval = 60; //min minutes
        public static int UpdaterInterval
        {
            get
            {
                // A missing or non-numeric UpdaterInterval keeps 60.
                int interval = DefaultUpdaterInterval;
                string intervalValue = AssemblyConfig["UpdaterInterval"];
                if (intervalValue != null)
                {
                    try
                    {
                        interval = Convert.ToInt32(intervalValue);
                    }
                    catch
                    {
                    }
                }
                return interval;
            }
        }
        #endregion

        #region Version
        private const string RegistryKeyName = "Software\\cysaLin";

        public const string NETWORK_USERKEY = "<NETWORK_USERKEY>";
        public const string NETWORK_PASSKEY = "<NETWORK_PASSKEY>";

        static public Version Version
        {
            get
            {
                // The key is created if absent; a missing Version value gives 0.0.1, while a
                // malformed one makes the Version constructor throw out of this getter.
                Version v = new Version("0.0.1");
                RegistryKey versionKey = Registry.CurrentUser.CreateSubKey(RegistryKeyName);
                string vers = (string)versionKey.GetValue("Version", null);
                versionKey.Close();
                if(vers != null)
                {
                    v = new Version(vers);
                }
                return v;
            }
        }
       #endregion

        #region ECTServerURL
        

        static public bool IsConnectedToLocalhost
        {
            get
            {
                if (!isConnectedToLocalhostChecked)
                {
                    isConnectedToLocalhostChecked = true;
                    isConnectedToLocalhost = false;
                    try
                    {
                        LoginService.LoginService service = new cysaLin.LoginService.LoginService();
                        service.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_LoginService;
                        string url = service.Url;
                        service.Dispose();

                        if (url.ToLower().IndexOf("http://localhost") > -1)
                        {
                            isConnectedToLocalhost = true;
                        }
                    }
                    catch
                    {
                    }
                }
                return isConnectedToLocalhost;
            }
        }

        static public bool IsConnectedToStaging
        {
            get
            {
                if (!isConnectedToStagingChecked)
                {
                    isConnectedToStagingChecked = true;
                    isConnectedToStaging = false;
                    try
                    {
                        LoginService.LoginService service = new cysaLin.LoginService.LoginService();
                        service.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_LoginService;
                        string url = service.Url;
                        service.Dispose();

                        // Any URL containing "8090", in the port or anywhere else, counts as
                        // staging.
                        if (url.ToLower().IndexOf("8090") > -1)
                        {
                            isConnectedToStaging = true;
                        }
                    }
                    catch
                    {
                    }
                }
                return isConnectedToStaging;
            }
        }
        #endregion

		#region AssemblyConfig
        static private NameValueCollection AssemblyConfig
        {
            get
            {
                // Loads once; any failure (missing file, bad XML, no appSettings) leaves an empty
                // collection so the typed getters use their defaults. Later edits to the file are
                // not seen in the same process.
                if (assemblyConfig == null)
                {
                    try
                    {
                        string path = Path.Combine(InstallPath, "solvoMexOutlookAddin.config");
                        XmlDocument doc = new XmlDocument();
                        doc.Load(path);
                        XmlNode node = doc.SelectSingleNode("/configuration/appSettings");
                        NameValueSectionHandler handler = new NameValueSectionHandler();
                        assemblyConfig = new EncryptedNameValueCollection(handler.Create(null, null, node) as NameValueCollection);
                    }
                    catch (System.Exception)
                    {
                    }
                    if (assemblyConfig == null)
                        assemblyConfig = new NameValueCollection();
                }
                return assemblyConfig;
            }
        }
		#endregion

		#region Dispose
		/// <summary>
		/// Releases the namespace before the application it came from, then nulls both so later
		/// reads see null; ReleaseReference swallows errors, so a second call does not throw.
		/// </summary>
		static public void Dispose()
		{
            Common.ReleaseReference(mapiNameSpace);
            mapiNameSpace = null;
            Common.ReleaseReference(hostApplication);
            hostApplication = null;
		}
		#endregion
    }
}
