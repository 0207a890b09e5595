/*
 * Reports the installed add-in version, the Outlook version and the machine's MAC address to the
 * installation history web service, tagged with the current login session ID. A lazily created
 * singleton holds no other state. Its one method builds the service client from application
 * settings, sends a SaveDetails call through WebRequestManager, and discards the reply.
 */
using System.Text;
using cysaLin.Installationhistoryservice;
using System.Windows.Forms;


namespace cysaLin.Objects 
{
    public class InstallationHistoryManager
    {
        /// <summary>
        /// Created on the first read of Instance. The setter can replace it, and assigning null
        /// makes the next read create a new one.
        /// </summary>
        private static InstallationHistoryManager instance = null;
        private InstallationHistoryManager()
        {
        }
        public static InstallationHistoryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InstallationHistoryManager();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }
        public void UpdateInstallationInfo(string dmVersion, string outlookVersion, string macAddress)
        {

            ApplicationLog.Add(null, LogSource.Method, "Enter InstallationHistoryManager.UpdateInstallationInfo()");
            ApplicationLog.AddFlat(null, LogSource.Method, "Enter InstallationHistoryManager.UpdateInstallationInfo()");

            // The endpoint is BASE_URL followed by URL_Installationhistoryservice, both taken from
            // application settings.
            InstallationHIstoryService historyService = new InstallationHIstoryService();
            historyService.Url = cysaLin.Properties.Settings.Default.BASE_URL + cysaLin.Properties.Settings.Default.URL_Installationhistoryservice;

            WebRequestManager requestManager = new WebRequestManager(AddinResourceManager.GetString("title_ValidatingUser"));
            // The session ID comes from LoginManager.Instance, which returns -1 when no login
            // result is held, so the call is still sent without a live session. The progress title
            // reuses the user-validation string.
            requestManager.PerformRequestWithoutMsg
            (
                historyService
                ,"SaveDetails"
                ,new object[]
                {
                  LoginManager.Instance.LoginSession_ID,
                  dmVersion,
                  outlookVersion,
                  macAddress

                }

            );


            ApplicationLog.Add(null, LogSource.Method, "Exit InstallationHistoryManager.UpdateInstallationInfo()");
            ApplicationLog.AddFlat(null, LogSource.Method, "Exit InstallationHistoryManager.UpdateInstallationInfo()");
        }

    
    }
}
