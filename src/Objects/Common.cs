/*
 * Static helpers shared across the add-in: HTML-style escaping of text and repair of mis-decoded
 * characters, user-facing error and exception reporting, a reversible digit encoding used to pack
 * query strings, input validation, proxy detection and setup, and Outlook contact and folder
 * lookups. The exception helpers post the exception through ExceptionManager before deciding what
 * to show, and Config.ShowError (or an explicit flag) decides whether the innermost message
 * reaches the user. Port is worked out once from the login service URL and cached in a static
 * field. BuildPreviewURI and the Open* methods read Port to add ":port" to links they build from
 * LoginManager data passed through Encrypt. For proxies, CheckIsProxySettingEnabled fills a
 * ProxyResult that HandleProxy then turns into a WebProxy.
 */
using System;
using System.Text;
using System.Web;
using System.Windows.Forms;
using cysaLin.Forms;
using System.Data;
using System.Net;
using Microsoft.Win32;
using cysaLin.Controls;
using System.Drawing.Imaging;
using cysaLin.Objects;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Linq;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Principal;
using SHDocVw;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Diagnostics;



namespace cysaLin.Objects
{
    public class Common
    {
        public const string Server = "www.vendor-portal.example";
        /// <summary>
        /// Sent as the cid value in every preview link BuildPreviewURI builds, whatever the user's
        /// role.
        /// </summary>
        public const int AnonymousContact_ID = 420;
        /// <summary>
        /// Cache behind Port; null until the first read, after which it always holds a value.
        /// </summary>
        private static string port;
        public const string HelpURI = "https://www.vendor-portal.example/it/#/index/contactUs";
        public const string LogoURI = "https://www.vendor-portal.example/it/#/index/contactUs";

        /// <summary>
        /// Private so the class, which has only static members, cannot be instantiated.
        /// </summary>
        private Common() { }
        /// <summary>
        /// Curly quotes are first turned into straight ones so that they too come out as
        /// &amp;rsquo; or &amp;quot;; then angle brackets become entities and each "\n\n/" becomes
        /// "&lt;P&gt;". Example: “a&lt;b” becomes &amp;quot;a&amp;lt;b&amp;quot;. A null input
        /// gives an empty string.
        /// </summary>
        public static string Clean(string what)
        {
            if (what == null) what = "";
            what = what.Replace("’", "'");
            what = what.Replace("“", "\"");
            what = what.Replace("”", "\"");
            // Must come after the curly-quote steps above; Dirty reverses this step and the three
            // after it, so straight quotes survive a round trip but curly ones come back straight.
            what = what.Replace("'", "&rsquo;");
            what = what.Replace("\"", "&quot;");
            what = what.Replace("<", "&lt;");
            what = what.Replace(">", "&gt;");
            what = what.Replace("\n\n/", "<P>");
            return what;
        }
        /// <summary>
        /// Resolves wired characters. like "â€”","â‚¬"
        /// </summary>
        /// <param name="what"></param>
        /// <returns></returns>
        public static string CleanWiredCharacter(string what)
        {
            // The input is kept so that, if any replacement throws, the original text is returned
            // unchanged.
            string oldstring = string.Empty;
            try
            {
                oldstring = what;
                if (what == null) what = "";
                // Each pattern is how a character's UTF-8 bytes look when read as Windows-1252,
                // such as "â‚¬" for the euro sign.
                what = what.Replace("â‚¬", "€");
                what = what.Replace("â€š", "‚");
                what = what.Replace("â€ž", "„");
                what = what.Replace("â€¦", "…");
                what = what.Replace("â€¡", "‡");
                what = what.Replace("â€°", "‰");
                what = what.Replace("â€¹", "‹");
                what = what.Replace("â€”", "—");
                // "â€" is a prefix of the longer patterns above, so it must come after them; moved
                // earlier it would consume their first two characters and leave the rest behind.
                what = what.Replace("â€", "†");
                what = what.Replace("Ëœ", "—");
                what = what.Replace("Ã·", "÷");
                what = what.Replace("Ã—", "×");
            }
            catch (Exception e)
            {
                what = oldstring;
            }
            return what;
        }

        /// <summary>
        /// Reverses the four entity replacements of Clean; curly quotes and "&lt;P&gt;" are not
        /// restored. Null gives an empty string.
        /// </summary>
        public static string Dirty(string what)
        {
            if (what == null) return "";
            what = what.Replace("&rsquo;", "'");
            what = what.Replace("&quot;", "\"");
            what = what.Replace("&lt;", "<");
            what = what.Replace("&gt;", ">");
            return what;
        }
        /// <summary>
        /// Releases one runtime wrapper reference to a COM object; any exception, including one
        /// from a null or non-COM argument, is swallowed, so callers may pass objects already
        /// released or nulled.
        /// </summary>
        public static void ReleaseReference(Object comReference)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(comReference);
            }
            catch { }
        }


        /// <summary>
        /// Uses the standard MessageBox with the resource-based title, unlike ShowError, which goes
        /// through MessageWindow.
        /// </summary>
        public static void ShowInformation(string message)
        {
            MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ShowError(string message)
        {
            MessageWindow.Show(message);
        }
        /// <summary>
        /// The exception is posted first, before any display choice. Network failures get a fixed
        /// connection message and stop here; only the exception itself and its direct
        /// InnerException are tested for WebException.
        /// </summary>
        public static void ShowException(string message, Exception e)
        {
            ExceptionManager.AsyncPostException(message, e);
            if (e is WebException || (e.InnerException != null && e.InnerException is WebException))
            {
                ShowError("Error connecting to server.\nCheck your internet connection and try again.");
                return;
            }
            // With Config.ShowError on, the caller's message (if any) is followed by the innermost
            // exception's message; with it off, both are replaced by the generic text, so the
            // caller's message is dropped too.
            string msg = string.Empty;
            if (message != null)
                msg += message + "\n";
            if (Config.ShowError)
            {
                Exception first = GetFirstException(e);
                msg += first.Message;
            }
            else
                msg = "Error processing your request.";
            ShowError(msg);
        }

        /// <summary>
        /// Only posts the exception; nothing is shown to the user.
        /// </summary>
        public static void SendExceptionEmail(string message, Exception e)
        {
            ExceptionManager.AsyncPostException(message, e);
        }

        public static void ShowException(Exception e)
        {
            Common.ShowException(null, e);
        }

        /// <summary>
        /// Follows InnerException links to the deepest one and returns it, or e itself when it has
        /// no inner exception. A null e throws.
        /// </summary>
        public static Exception GetFirstException(Exception e)
        {
            Exception inner = e;
            while (inner.InnerException != null)
                inner = inner.InnerException;

            return inner;
        }

        /// <summary>
        /// Same display rules as ShowException, except that isDisplay takes the place of
        /// Config.ShowError and the exception is not posted.
        /// </summary>
        public static void ShowErrorException(string message, Exception e, bool isDisplay)
        {
            
            if (e is WebException || (e.InnerException != null && e.InnerException is WebException))
            {
                Common.ShowError("Error connecting to server.\nCheck your internet connection and try again.");
                return;
            }

            string msg = string.Empty;
            if (message != null)
                msg += message + "\n";
            if (isDisplay)
            {
                Exception first = GetFirstException(e);
                msg += first.Message;
            }
            else
                msg = "Error processing your request.";
             
            Common.ShowError(msg);
        }

        /// <summary>
        /// Each character becomes six digits: its code plus 523, cut to three digits, followed by
        /// the first three digits of a fresh random number that Decrypt ignores. Example: "A" (65)
        /// gives "588" plus three random digits, so the output is always six times the input's
        /// length. A null s throws.
        /// </summary>
        public static string Encrypt(string s)
        {
            string output = "";
            for (int t = 0; t < s.Length; t++)
            {
                int s_t = ((int)s.Substring(t, 1).ToCharArray()[0]) + 523;
                string out_part1 = s_t.ToString();
                out_part1 = out_part1.PadLeft(3, '0');
                // Codes above 476 give a four-digit sum that is cut to its first three digits
                // here.
                out_part1 = out_part1.Substring(0, 3);
                // Next returns a non-negative int; values below 100 are zero-padded, larger ones
                // are cut to their leading three digits.
                string out_part2 = new Random().Next().ToString();
                out_part2 = out_part2.PadLeft(3, '0');
                out_part2 = out_part2.Substring(0, 3);
                output += out_part1 + out_part2;
            }
            return output;
        }
        /// <summary>
        /// Reads each six-digit block, takes its first three digits, subtracts 523 and turns the
        /// result into a character. Example: "588123" gives 65, so "A". Only codes 0 to 255 decode;
        /// anything else, including a non-numeric block that String2Int32 turns into 0 (giving
        /// -523), makes Convert.ToByte throw. If fewer than three characters remain for the last
        /// block, Substring throws.
        /// </summary>
        public static string Decrypt(string s)
        {
            string output = "";

            for (int t = 0; t < s.Length; t += 6)
            {
                int s_t = String2Int32(s.Substring(t, 3)) - 523;
                byte b = Convert.ToByte(s_t.ToString());
                char c = (char)b;
                output += c.ToString();
            }
            return output;
        }

        /// <summary>
        /// Returns 0 for any text Convert.ToInt32 rejects, so callers cannot tell invalid input
        /// from a real "0".
        /// </summary>
        public static int String2Int32(string s)
        {
            try
            {
                return Convert.ToInt32(s);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns "" for null, and also when the object's ToString throws.
        /// </summary>
        public static String NullSafe(Object s)
        {
            string ret = string.Empty;
            try
            {
                if (s != null)
                    ret = s.ToString();
            }
            catch
            {
            }
            return ret;
        }

        public static bool ValidateEmail(string email)
        {
            bool isValid = false;
            if (email == null || email.Length <= 0) return isValid;
            try
            {
                System.Net.Mail.MailAddress m = new System.Net.Mail.MailAddress(email);
                return m.Address == email;
            }
            catch
            {
                isValid = false;
            }
            return isValid;
        }

        public static bool ValidatePhone(string phone)
        {
            // Dashes, spaces, parentheses, "*" and "!" are removed before matching, so "(555)
            // 123-4567" becomes "5551234567" and passes; dots remain and the pattern accepts them.
            // A null phone makes Regex.Replace throw.
            string cleanPhone = Regex.Replace(phone, "[- ()\\*\\!]", string.Empty);
            // After cleaning, the text may start with "+", must end with a digit and needs at
            // least two characters.
            Regex regexPhone = new Regex("^\\+?(\\d[\\d-. ]+)?(\\([\\d-. ]+\\))?[\\d-. ]+\\d$");
            return regexPhone.Match(cleanPhone).Success;
        }

        /// <summary>
        /// extension is given without the dot. Counting n from 1, the first
        /// "solvomextempfile&lt;n&gt;.&lt;extension&gt;" in the user's temp folder that does not
        /// exist is chosen and created empty, so a later call moves on to the next number. Example:
        /// with solvomextempfile1.pdf present, "pdf" yields solvomextempfile2.pdf.
        /// </summary>
        public static string GetTempFilename(string extension)
        {
            // Build temp name
            string strPath = null;

            bool fExists = true;
            int i = 0;
            string strDirPath = System.IO.Path.GetTempPath();
            do
            {
                ++i;
                strPath = strDirPath + "solvomextempfile" + i.ToString() + "." + extension;
                fExists = System.IO.File.Exists(strPath);
            } while (fExists);

            // Mark temp file as in-use
            System.IO.File.Create(strPath).Close();

            return strPath;
        }

        /// <summary>
        /// Hands the URI to the shell, which opens it with the registered handler; if that throws
        /// for any reason, the URI is opened in an Internet Explorer window through COM instead.
        /// Null or empty input does nothing.
        /// </summary>
        public static void OpenURI(string uri)
        {
            if (uri == null || String.IsNullOrEmpty(uri))
            {
                return;
            }

            try
            {
                Process.Start(uri);
            }
            catch //for Vista
            {
                object URLString = uri;
                object Empty = String.Empty;
                    
                SHDocVw.IWebBrowser2 IE = (SHDocVw.IWebBrowser2)new SHDocVw.InternetExplorer();
                IE.Visible = true;
                IE.Navigate2(ref URLString, ref Empty, ref Empty, ref Empty, ref Empty);
                
            }
        }

        /// <summary>
        /// A minimized form is first restored to normal so that activating it and bringing it to
        /// front leaves it visible.
        /// </summary>
        public static void ActivateForm(Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
            form.Activate();
            form.BringToFront();
        }

        /// <summary>
        /// Looked up from resources each time it is read.
        /// </summary>
        public static string MessageBoxTitle
        {
            get
            {
                return AddinResourceManager.GetString("title_General");
            }
        }

        /// <summary>
        /// Computed on first read and cached in port for the rest of the process; "80" is set
        /// before the lookup, so any failure leaves "80".
        /// </summary>
        public static string Port
        {
            get
            {
                if (port==null)
                {
                    port = "80";
                    try
                    {
                        LoginService.LoginService service = new cysaLin.LoginService.LoginService();
                        service.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_LoginService;
                        string url = service.Url;
                        service.Dispose();

                        int i = url.IndexOf(":", 6);
                        if (i > -1)
                        {
                            int j = url.IndexOf("/", i + 1);
                            port = url.Substring(i + 1, j - i - 1);
                        }
                    }
                    catch { }
                }
                return port;
            }
        }
        /// <summary>
        /// This method will take the proxy uri to set the  webrequest proxy.
        /// proxy uri will open a popup and get the credentials and proxy string.
        /// </summary>
        /// <param name="proxyUriString"> proxy uri will open a popup and get the credentials and proxy string.</param>
        public static void SetProxy(string proxyUriString)
        {
            // When the system has a proxy address configured, that address with its bypass list
            // and the user's default network credentials becomes the process-wide WebRequest
            // default; otherwise the proxy chosen for proxyUriString becomes the default,
            // bypassing local addresses. Any failure shows a message box and posts the exception.
            try
            {
                // to get proxy bypass
                Uri proxyUri = WebRequest.DefaultWebProxy.GetProxy(new Uri(proxyUriString));
                // to get system proxy
                System.Net.WebProxy systemProxy = System.Net.WebProxy.GetDefaultProxy();// default system proxy

                if (systemProxy.Address != null)
                {
                    //DefaultNetworkCredentials = Get the credentials of the current user represented by the default request credentials.
                    systemProxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                    System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(systemProxy.Address, systemProxy.BypassProxyOnLocal, systemProxy.BypassList, systemProxy.Credentials);
                }
                else
                { //set uri name
                    System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(proxyUri, true);
                }

                ApplicationLog.AddFlat(null, LogSource.Property, "Common.SetProxy:: Proxy Uri setting   :  " + proxyUriString);
            }
            catch (Exception ex)
            {
                //Setting Proxy Setting failed, proxy not resolved
                MessageBox.Show("Proxy settings is not resolved on this system");
                ExceptionManager.AsyncPostException("Error setting global proxy settings", ex);
            }
        }

        /// <summary>
        /// Lowercases, title-cases with the current culture, then capitalizes the letter after the
        /// first " Mc". Example: "JOHN MCDONALD" becomes "John Mcdonald", then "John McDonald". A
        /// leading "Mc" is not matched because a space must come before it. Any exception, such as
        /// from null input or a name ending in " Mc", returns an empty string.
        /// </summary>
        public static string ToCapitalFirstLetter(string inputString)
        {
            try
            {
                inputString = inputString.ToLower();
                inputString = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(inputString);

                {
                    int index = inputString.IndexOf(" Mc");
                    if (index > 0)
                    {
                        string firstPart = inputString.Substring(0, index + 3);
                        string fourthchar = inputString[index + 3].ToString().ToUpper();
                        string secondpart = inputString.Substring(index + 4);
                        inputString = firstPart + fourthchar + secondpart;
                    }
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

            return inputString;
        }
        /// <summary>
        /// to check weather the system proxy setting is enabled or not.
        /// Since when there will not be proxy uri will always be the site url, other wise we will get the proxy string.
        /// </summary>
        /// <returns>true if system proxy is enabled,otherwise false</returns>
        public static bool CheckIsProxySettingEnabled(ProxyResult proxyResult)
        {
            // Compares the site URL with what the default proxy would use for it; equal means no
            // proxy. Otherwise proxyResult gets the proxy's full URI, host and port and true is
            // returned. Logging happens only when the caller's proxyResult.IsLoged was already
            // true. Any exception, including a null proxyResult on the proxy path, is logged and
            // gives false.
            bool isEnabled = false;
            bool isLoginEnabled = false;
            try
            {
               
                Uri siteUri = new Uri(Config.SITE_URL);
                // to get proxy bypass
                Uri proxyUri = WebRequest.DefaultWebProxy.GetProxy(new Uri(Config.SITE_URL));
                if (!string.IsNullOrEmpty(proxyUri.AbsoluteUri.ToString())
                    && siteUri.Equals(proxyUri))
                {
                    isEnabled = false;
                }
                else
                {
                    isEnabled = true;
                    proxyResult.IsProxyEnabled = true;
                    proxyResult.proxyString = proxyUri.AbsoluteUri;
                    proxyResult.hostString = proxyUri.Host;
                    proxyResult.portString = proxyUri.Port.ToString();
                    isLoginEnabled = proxyResult.IsLoged;
                }

           
            
                {
                    if (isLoginEnabled && isEnabled)
                    ApplicationLog.AddFlat(null, LogSource.Property, "Common.CheckIsProxySettingEnabled:: Proxy Uri   :  " + siteUri.AbsoluteUri.ToString());
                }
            }
            catch (Exception ex)
            {
                 isEnabled = false;
                 ApplicationLog.AddFlat(null, LogSource.Property, "Common.CheckIsProxySettingEnabled:: Proxy Uri   :  " + ex.Message.ToString());
            }
            return isEnabled;
        }

        public static System.Net.WebProxy HandleProxy(ProxyResult proxyResult)
        {
            // Expects hostString and portString to be filled, as CheckIsProxySettingEnabled does;
            // a non-numeric port makes Convert.ToInt32 throw. The proxy uses the current user's
            // default credentials and skips local addresses.
            return new System.Net.WebProxy(proxyResult.hostString, Convert.ToInt32(proxyResult.portString))
                                         {
                                             Credentials = CredentialCache.DefaultCredentials,
                                             BypassProxyOnLocal = true
                                         };
        }
        /// <summary>
        /// sessionID must contain "=" followed by "&lt;id&gt;_&lt;type&gt;"; for resellers the id
        /// may carry a "#" suffix that is dropped. Example: "s=57#3_lite" with isReseller gives
        /// session 57 and type "lite"; with no "_" part the type stays "full". Input with no "="
        /// throws IndexOutOfRangeException.
        /// </summary>
        internal static string BuildPreviewURI(string sessionID, bool isReseller)
        {
            int tempSession = 0;
            string[] arraySessionData = sessionID.Split('=')[1].Split('_');
            if (isReseller)
            {
                tempSession = String2Int32(arraySessionData[0].Split('#')[0]);
            }
            else
            {
                tempSession = String2Int32(arraySessionData[0]);
            }
            string type = "full";
            if (arraySessionData.Length > 1)
                type = arraySessionData[1];
            string parms = string.Empty;
            // IsManualReseller is tested before IsReseller, so a user with both flags gets the
            // branch without Reseller_ID; only the reseller branch adds Reseller_ID, and the other
            // two build the same fields.
            if (LoginManager.Instance.IsManualReseller)
            {
                parms = "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString() +
                               "&cid=" + AnonymousContact_ID.ToString() +
                               "&uid=" + LoginManager.Instance.User_ID.ToString() +
                               "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString() +
                               "&sessID=" + tempSession.ToString() +
                               "&sentMailId=0";

                parms = "params=" + Encrypt(parms);
            }
            else if (LoginManager.Instance.IsReseller)
            {
                parms = "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString() +
                                "&cid=" + AnonymousContact_ID.ToString() +
                                "&uid=" + LoginManager.Instance.User_ID.ToString() +
                                "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString() +
                                "&Reseller_ID=" + LoginManager.Instance.Reseller_ID.ToString() +
                                "&sessID=" + tempSession.ToString() +
                                "&sentMailId=0";

                parms = "params=" + Encrypt(parms);
            }
            else
            {
                parms = "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString() +
                        "&cid=" + AnonymousContact_ID.ToString() +
                        "&uid=" + LoginManager.Instance.User_ID.ToString() +
                        "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString() +
                        "&sessID=" + tempSession.ToString() +
                        "&sentMailId=0";

                parms = "params=" + Encrypt(parms);
            }
            // sessType is added after encoding, so it travels readable beside the encoded params.
            parms = parms + "&sessType=" + type;
            string port = string.Empty;
            // Any port other than "80" is appended to the host, e.g. ":8090".
            if (Port != "80")
                port = ":" + Port;

                parms = "http://www.vendor-portal.example" + port + "/mailHandler/detect.aspx?" + parms;
            return parms;
        }

        /// <summary>
        /// Returns the first contact whose Email1Address equals email exactly (case-sensitive), or
        /// null when the folder is null, empty, has no match or throws; a failure is posted with
        /// the add-contact resource message. Items that are not contacts are skipped by OfType.
        /// </summary>
        public static Outlook.ContactItem FindFromContactFolder(Outlook.MAPIFolder folderContacts, string email)
        {
            Outlook.ContactItem promotionContactItem = null;
            try
            {
                if (folderContacts != null && folderContacts.Items.Count > 0)
                {
                    var contactItems = from contact in folderContacts.Items.OfType<Outlook.ContactItem>()
                                        where contact.Email1Address == email
                                        select contact;

                    // The query is lazy, so each Take(1) call walks the folder's items again.
                    if(contactItems.Take(1).Count() > 0)
                        promotionContactItem = contactItems.Take(1).ToList()[0];
                }
            }
            catch (Exception ex)
            {
                SendExceptionEmail(AddinResourceManager.GetString("msg_AddContactToDB"), ex);
            }
            return promotionContactItem;
        }
                
        /// <summary>
        /// Loads the saved login from the registry, adds the parent company id for internal users,
        /// encodes the query with Encrypt and opens the reports page; the port is added only when
        /// Port is neither "80" nor empty.
        /// </summary>
        internal static void OpenViewingReport()
        {
            LoginManager lManager = new LoginManager();
            LoginInfo loginInfo = lManager.LoadLoginDataFromRegistry();
            string port = string.Empty;            
            if (Port != "80" && !string.IsNullOrEmpty(Port))
            {
                port = ":" + Port; 
            }
            string loginData = string.Empty;
            if (!LoginManager.Instance.IsInternalUser)
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password;
            }
            else
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password + "&parentcompanyid=" + LoginManager.Instance.ParentCompany_ID.ToString();
            }
            OpenURI("https://" + "login.vendor-portal.example" + port + "/Report/Reports.aspx?&ld=" + Encrypt(loginData));

        }

        /// <summary>
        /// Same steps as OpenViewingReport, opening the library page with view=5.
        /// </summary>
        internal static void OpenEditSign()
        {
            LoginManager lManager = new LoginManager();
            LoginInfo loginInfo = lManager.LoadLoginDataFromRegistry();
            string port = string.Empty;           
            if (Port != "80" && !string.IsNullOrEmpty(Port)) { port = ":" + Port; }
            string loginData = string.Empty;
            if (!LoginManager.Instance.IsInternalUser)
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password;
            }
            else
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password + "&parentcompanyid=" + LoginManager.Instance.ParentCompany_ID.ToString();
            }
            OpenURI("https://" + "login.vendor-portal.example" + port + "/ssbt/MyLibrary.aspx?view=5&ld=" + Encrypt(loginData));
        }

        /// <summary>
        /// Same steps as OpenViewingReport, opening the about page.
        /// </summary>
        internal static void OpenAboutSolvoMex()
        {
            LoginManager lManager = new LoginManager();
            LoginInfo loginInfo = lManager.LoadLoginDataFromRegistry();
            string port = string.Empty;
            if (Port != "80" && !string.IsNullOrEmpty(Port)) { port = ":" + Port; }
            string loginData = string.Empty; 
            if (!LoginManager.Instance.IsInternalUser)
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password;
            }
            else
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password + "&parentcompanyid=" + LoginManager.Instance.ParentCompany_ID.ToString();
            }
            OpenURI("https://" + "login.vendor-portal.example" + port + "/SolvoMex/AboutSolvoMex.aspx?&ld=" + Encrypt(loginData));
        }

        /// <summary>
        /// Same steps as OpenViewingReport, opening the email template page.
        /// </summary>
        internal static void OpenEmailTemplates()
        {
            LoginManager lManager = new LoginManager();
            LoginInfo loginInfo = lManager.LoadLoginDataFromRegistry();
            string port = string.Empty;
            if (Port != "80" && !string.IsNullOrEmpty(Port)) { port = ":" + Port; }
            string loginData = string.Empty;
            
            if (!LoginManager.Instance.IsInternalUser)
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password;
            }
            else
            {
                loginData = "email=" + loginInfo.Email + "&username=" + loginInfo.Username + "&password=" + loginInfo.Password + "&parentcompanyid=" + LoginManager.Instance.ParentCompany_ID.ToString();
            }
            OpenURI("https://" + "login.vendor-portal.example" + port + "/DMTemplate/EmailTemplate.aspx?&ld=" + Encrypt(loginData));
        }


        /// <summary>
        /// Shows the update window, on a thread of its own so that the host goes on, when the update
        /// site offers a newer version and no reminder the user chose in it (UpdateDetail.xml) is
        /// still pending. Returns whether the window is shown.
        /// </summary>
        internal static bool CheckUpdates()
        {
            // If UpdateDetail.xml is missing, no reminder is pending and only the update-exists
            // check decides. Any exception is logged and reported as false.
            try
            {
                string updateDetailPath = Config.LogPath + "UpdateDetail.xml";
                UpdateUserAction updateUserAction = new UpdateUserAction();
                if (File.Exists(updateDetailPath))
                {
                    updateUserAction.Load(updateDetailPath);
                    if (!updateUserAction.IsDisplayedUpdateWindowNow)
                    {
                        return false;
                    }
                }
                if (!updateUserAction.isUpdateExists())
                {
                    return false;
                }
                UIHelper.Show(() => new UpdateWindow());
                return true;
            }
            catch (Exception ex)
            {
                ApplicationLog.Add(null, LogSource.Method, "Common.CheckUpdates:: " + ex.Message);
                return false;
            }
        }       

        /// <summary>
        /// Returns the physical address of the first interface, in the order
        /// GetAllNetworkInterfaces lists them, whose address is not empty, as hex digits with no
        /// separators; an empty string when none has one.
        /// </summary>
        public static  string GetMACAddress()
        {
           NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
           string sMacAddress = string.Empty;
           foreach (NetworkInterface adapter in nics)
           {
                if (sMacAddress == string.Empty)// only return MAC Address from first card
               {                              
                   IPInterfaceProperties properties = adapter.GetIPProperties();
                   sMacAddress = adapter.GetPhysicalAddress().ToString();
                   if (!string.IsNullOrEmpty(sMacAddress))
                       break;                 
               }
           }
            return sMacAddress;
        }

        /// <summary>
        /// Compares only the direct children's names, exactly and case-sensitively. Returns false
        /// for a null or empty collection or a blank name; a null name throws from Trim.
        /// </summary>
        public static bool CheckIfFolderExists(Outlook.Folders folders, string folderNameToCheck)
        {
            if (folders == null ||
                folders.Count <= 0)
                return false;
            if (folderNameToCheck.Trim() == string.Empty)
                return false;

            foreach (Outlook.Folder folder in folders)
            {
                if (folder.Name == folderNameToCheck)
                    return true;
            }
            return false;
        }

    }
    /// <summary>
    /// represents the proxy details and credintinals for Proxy.
    /// </summary>
    public class ProxyResult
    {
       /// <summary>
       /// proxy string can be ip adress or domain name
       /// </summary>
        public string proxyString { get; set; }
       /// <summary>
       /// proxy host name
       /// </summary>
        public string hostString { get; set; }
       /// <summary>
       /// proxy port string
       /// </summary>
        public string portString { get; set; }
       /// <summary>
       /// weather the proxy is aalready enabled
       /// </summary>
        public bool IsProxyEnabled { get; set; }
        /// <summary>
        /// Read by CheckIsProxySettingEnabled: only when true is a detected proxy logged.
        /// </summary>
        public bool IsLoged { get; set; }
    }
}
