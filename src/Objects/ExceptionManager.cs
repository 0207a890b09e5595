/*
 * Builds a text report for an exception, writes it to the application log, and sends it encrypted
 * to an error web service. The report holds the calling assembly, an optional message, an OS name,
 * each exception in the InnerException chain, and the current LoginManager user's details.
 * PostException sends on the caller's thread. AsyncPostException sends on a background thread,
 * with PostHelper carrying the finished report to it. A logging failure is ignored. A posting
 * failure is logged and passed to Common.ShowErrorException instead of being rethrown.
 */
namespace cysaLin.Objects {
    #region Using

    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Reflection;

    using Microsoft.Win32;

    #endregion

    public class ExceptionManager {

        #region Constructor

        /// <summary>
        /// The private constructor keeps the class from being created, so it is used only through
        /// its static methods.
        /// </summary>
        private ExceptionManager() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// The caller waits until the web service call finishes or fails.
        /// </summary>
        public static void PostException(string message, Exception e) {

            string postMessage = GetDescription(message, e);
            AddToLog(postMessage);
            PostHelper helper = new PostHelper(postMessage);
            helper.Post();
        }

        public static void AsyncPostException(string message, Exception e) {

            string postMessage = GetDescription(message, e);
            AddToLog(postMessage);
            // The thread is a background thread, so it does not keep the process alive, and a post
            // still running at exit may be cut off.
            Thread postThread = new Thread(new PostHelper(postMessage).Post);
            postThread.IsBackground = true;
            postThread.Start();
        }

        private static string GetDescription(string message, Exception e) 
       { 
			string OSVersion = ""; 
			Version OSver = Environment.OSVersion.Version; 
			// Only major 5 (minors 1 and 2) and major 6 (minors 0 to 3) get a name; major 5 with
			// another minor leaves just "Microsoft Windows ", and every other major becomes "others".
			if (OSver.Major.ToString() == "5") 
			{ 
                OSVersion = "Microsoft Windows ";
                if (OSver.Minor.ToString() == "2") 
                { 
                    OSVersion += "Server 2003";
                }
                else if (OSver.Minor.ToString() == "1") 
                {
                    OSVersion += "XP";
                }
			} 
            else if (OSver.Major.ToString() == "6") 
            {
                // Every minor of 4 or more is named "Windows 8.1" as well, for example 6.3 and
                // 6.4, and these names have no "Microsoft Windows " prefix.
                OSVersion = OSver.Minor == 0 ? "Vista" : OSver.Minor == 1 ? "Windows 7" : OSver.Minor == 2 ? "Windows 8" : "Windows 8.1";
            }
			else 
            {
                OSVersion = "others";
            }

			// GetCallingAssembly gives the assembly of the method that called GetDescription,
			// which is PostException or AsyncPostException.
			string exceptCtr = "Exception occured at: " + Assembly.GetCallingAssembly().FullName + "\n"; 
			if (message != null && message.Length > 0) 
            {
                exceptCtr += message + "\n"; 
            }

			// add OS to the error message
			exceptCtr = exceptCtr + " End User Operating System : " + OSVersion ; 

			// The exception e must not be null, because BuildExceptionDescription reads its
			// members directly.
			Exception currException = e; 
			exceptCtr += BuildExceptionDescription(currException) + "\n"; 

            // Each inner exception adds its own block after a dashed separator, so an exception
            // with two nested inners gives three blocks.
            while ((currException = currException.InnerException) != null)
            {
                exceptCtr += "---------------------------------\n";
                exceptCtr += "Inner exception details:\n" + BuildExceptionDescription(currException) + "\n";
            }

            //add addin specific to exception occured
            exceptCtr += "\nUser_ID: " + LoginManager.Instance.User_ID.ToString() + "\n";
            // These values are read from LoginManager when the report is built, not when the
            // exception happened.
            exceptCtr += "ParentCompany_ID: " + LoginManager.Instance.ParentCompany_ID.ToString() + "\n";
            exceptCtr += "UserName: " + LoginManager.Instance.User_Name + "\n";
            exceptCtr += "Email: " + LoginManager.Instance.Email_ID + "\n";
            exceptCtr += "ParentCompanyName: " + LoginManager.Instance.ParentCompany_Name + "\n";

            return exceptCtr; 
        } 

        private static string BuildExceptionDescription(Exception e) {
            return 
                "Message: " + e.Message + "\n" +
                "Exception type: " + e.GetType().ToString() + "\n" +
                "Stack trace: " + e.StackTrace + "\n";
        }

        private static void AddToLog(string message) {

            // A logging failure is swallowed so the report still reaches the web service.
            try {
                ApplicationLog.Add(null, LogSource.Exception, message);
            } catch {
                // nothing to do here, just fail quietly
            }
        }

        /// <summary>
        /// Keeps the report in a field so that Post fits a parameterless thread start delegate.
        /// </summary>
        private class PostHelper 
       { 
            private string message; 

            public PostHelper(string message) 
            { 
                this.message = message; 
            } 

            public void Post() 
            { 
                try 
                {                     
                    // Create a request using a URL that can receive a post. 
                    ErrorService.ErrorService errorService = 
                                new ErrorService.ErrorService();

                    errorService.Url = cysaLin.Properties.Settings.Default.BASE_URL +
                          cysaLin.Properties.Settings.Default.URL_ErrorService;

                    // encrypt error info for submittion
                    Encryptor myEncryptor = new Encryptor();                    
                    // Only the encrypted text goes to the service, while the log entry below keeps
                    // the plain report.
                    string encMessage = myEncryptor.Encrypt(message);

                        ApplicationLog.AddFlat(this, LogSource.Exception, "ExceptionManager.Post Error :" + message);

                    // Post now.
                        errorService.PostAddinException(encMessage);
                } 
                catch (Exception ex) 
                {
                    // Catching here keeps a posting failure from escaping Post, which on the
                    // background thread would end the process.
                    ApplicationLog.AddFlat(
                        this, LogSource.Method, "Exit WebRequestManager.PerformRequest() with Error: " + ex.Message
                        );
                    Common.ShowErrorException("Failed to Post Error :", ex, true);
                } 
            }

        } 

        #endregion
    }	
}
