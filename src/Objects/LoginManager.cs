/*
 * Manages the add-in's login session: it holds the latest login service result, the stored
 * credentials and the parent company an internal user picked, and exposes them through read-only
 * properties. Login and AutoLogin first try a cached result from AutoLogin.GetLoginResult, and
 * internal users then pick a parent company and are checked again with AdminLogin. Without a
 * cached result, both loop over a credential dialog and LoginTimeZone calls until success, a
 * cancel or the try limit, and AutoLogin can stop after one pass. Credentials are read encrypted
 * from the current user's registry when the manager is built and written back after a successful
 * login.
 */
using System;
using System.Text;
using System.Windows.Forms;
using cysaLin.Forms;
using System.IO;
using System.Timers;

using Microsoft.Win32;
using System.Xml.Serialization;

namespace cysaLin.Objects
{
    /// <summary>
    /// Plain holder for the credentials kept between sessions. Username, Password and Email stay
    /// null until set, while ParencompnyName starts empty.
    /// </summary>
    public class LoginInfo
    {
        public string Username;
        public string Password;
        public string Email;
        public string ParencompnyName = "";
    }
    public class LoginManager
    {
        /// <summary>
        /// Latest result from the login service or the auto-login cache. Every session property
        /// reads it, and each LoginTimeZone call in the loops overwrites it, so a failed attempt
        /// replaces an earlier result.
        /// </summary>
        private cysaLin.LoginService.LoginResult loginResult;
        private static LoginManager instance = null;

        /// <summary>
        /// Filled from the registry at construction and never null afterwards. Its fields are
        /// replaced only on a successful login.
        /// </summary>
        private LoginInfo loginInfo;
        /// <summary>
        /// Cached after the first load that returns an array. Null means it was never loaded or the
        /// last request failed.
        /// </summary>
        private NamespaceRecord[] parentCompanies;
      
        /// <summary>
        /// Reset to null at the start of each login, so the picker can only preselect a choice made
        /// earlier in the same call. ParentCompany_Name prefers it over the result's company name.
        /// </summary>
        private NamespaceRecord lastNamespace;
        /// <summary>
        /// Set false before each login dialog in Login and set true by ShowLoginInvalidMessage.
        /// </summary>
        private bool loginFailed;
        /// <summary>
        /// Upper bound on passes through the retry loops. A pass counts even when it only shows an
        /// input message.
        /// </summary>
        private const int MaxLoginTries = 1000;
        /// <summary>
        /// Result codes that TranslateError maps to text.
        /// </summary>
        private enum LoginErrors
        {
            WrongUsernameOrPassword = -1,
            LicenseExpired = -2,
            Unknown = -100,
        }
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds the encrypted credential values.
        /// </summary>
        private const string RegistryKeyName = @"Software\cysaLin";
        private const string RegistryKeyNameProxy = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        /// <summary>
        /// Any exception while reading or decrypting the registry leaves loginInfo empty, as with no
        /// stored credentials, instead of escaping. Creating the singleton therefore never fails for
        /// that reason, and a later login can still store its credentials.
        /// </summary>
        public LoginManager()
        {
            try
            {
                loginInfo = LoadLoginDataFromRegistry();
            }
            catch (Exception)
            {
                loginInfo = new LoginInfo { Username = string.Empty, Password = string.Empty, Email = string.Empty };
            }
        }

        /// <summary>
        /// Created on the first read, which loads the registry credentials. Assigning null makes
        /// the next read build a new instance and reload them.
        /// </summary>
        public static LoginManager Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new LoginManager();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Interactive login. With a cached auto-login result, only internal users get further
        /// steps (company picker and AdminLogin), no retry loop runs, and other users keep the
        /// cached result as their session. Without a cached result it loops. Each pass prefills
        /// from the registry or the Outlook default address, prompts when a field is missing or the
        /// last result was invalid, validates the email and calls LoginTimeZone, and internal users
        /// then go through AdminLogin. The loop ends on success, a picker cancel or MaxLoginTries.
        /// </summary>
        public void Login()
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter LoginManager.Login()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter LoginManager.Login()");

            int loginCount = 0;
            bool cancelled = false;
            bool success = false;
            string email = string.Empty;
            string username = string.Empty;
            string password = string.Empty;

            lastNamespace = null;

            // Only CanceledByUserException is caught here, so any other exception from the service
            // calls or dialogs leaves the method.
            try
            {
                cysaLin.LoginService.LoginService loginService = new cysaLin.LoginService.LoginService();
                // The endpoint is BASE_URL followed by URL_LoginService, both from application
                // settings.
                loginService.Url = cysaLin.Properties.Settings.Default.BASE_URL + cysaLin.Properties.Settings.Default.URL_LoginService;

                    WebRequestManager webReqManager = new WebRequestManager(AddinResourceManager.GetString("title_ValidatingUser"));

                    // A non-null cached result skips credential entry entirely.
                    AutoLogin atLogin = new AutoLogin();
                    loginResult = atLogin.GetLoginResult();
                    if (loginResult != null)
                    {

                        // These static owner-company values are set before the internal-user
                        // check, so they hold the cached result's company for every user type.
                        OwnerSessionName.OwnerParenComapnyName = loginResult.ParentCompanyName;
                        OwnerSessionName.OwnerparenComapnyID = Convert.ToInt32(loginResult.ParentCompany_ID);
                        // Internal users must still pick a parent company and pass AdminLogin even
                        // with a cached result.
                        if (loginResult.IsInternalUser)
                        {
                            // Fetched once per manager. A null list left by an earlier failed
                            // fetch is requested again here.
                            if (parentCompanies == null)
                            {
                                LoadParentCompanies();
                            }
                            // Without companies there is nothing to pick, so this branch ends with
                            // an error and loginResult keeps the cached result.
                            if (parentCompanies == null || parentCompanies.Length == 0)
                            {
                                Common.ShowError(AddinResourceManager.GetString("msg_LoadParentCompaniesFailed"));
                            }
                            else
                            {
                                NamespaceSelectionWindow window = new NamespaceSelectionWindow(parentCompanies);
                                if (lastNamespace != null)
                                {
                                    window.SelectedNamespace = this.lastNamespace;
                                }

                                // Cancelling the picker only marks the login cancelled, because
                                // this branch has no retry.
                                if (window.ShowDialog() != DialogResult.OK)
                                {
                                    cancelled = true;
                                }
                                else
                                {
                                    // Stored credentials are used only when all three are
                                    // non-empty. Otherwise AdminLogin receives three empty
                                    // strings.
                                    if (this.loginInfo != null && this.loginInfo.Username != null && this.loginInfo.Username.Length > 0 && this.loginInfo.Password != null && this.loginInfo.Password.Length > 0 && (this.loginInfo.Email != null && this.loginInfo.Email.Length > 0))
                                    {
                                        email = this.loginInfo.Email;
                                        username = this.loginInfo.Username;
                                        password = this.loginInfo.Password;
                                    }
                                    this.lastNamespace = window.SelectedNamespace;
                                    // AdminLogin adds the chosen company's ID as a fourth
                                    // argument. Its reply replaces loginResult only on success, so
                                    // a rejection or expiry leaves the cached result in place.
                                    cysaLin.LoginService.LoginResult loginResult2 = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequest(loginService, "AdminLogin", new object[]
				{
					username,
					password,
					email,
                    this.lastNamespace.ParentCompany_ID
				});
                                    if (loginResult2 == null || loginResult2.IsInvalid)
                                    {
                                        this.ShowLoginInvalidMessage();
                                    }
                                    else if (loginResult2.IsExpired)
                                    {
                                        this.ShowLoginExpiredMessage();
                                    }
                                    else
                                    {
                                        // On success the credentials that were sent are copied
                                        // into loginInfo and saved. A registry failure is reported
                                        // but does not undo the login.
                                        success = true;
                                        this.loginResult = loginResult2;
                                        this.loginInfo.Username = username;
                                        this.loginInfo.Password = password;
                                        this.loginInfo.Email = email;
                                        try
                                        {
                                            this.SaveLoginDataToRegistry();
                                        }
                                        catch (Exception ex)
                                        {
                                            this.ShowRegistryErrorMessage(ex);
                                        }
                                    }
                                }
                            }
                       }




                    }
                    else
                    {
                        // No cached result: start from the stored credentials when all three are
                        // present, otherwise from empty strings.
                        if (this.loginInfo != null && this.loginInfo.Username != null && this.loginInfo.Username.Length > 0 && this.loginInfo.Password != null && this.loginInfo.Password.Length > 0 && (this.loginInfo.Email != null && this.loginInfo.Email.Length > 0))
                        {
                            email = this.loginInfo.Email;
                            username = this.loginInfo.Username;
                            password = this.loginInfo.Password;
                        }
                        // With no stored email, the Outlook default address prefills the dialog.
                        if (email == string.Empty)
                        {
                            email = OutlookConnector.GetDefaultEmail();
                        }
                        // Each pass either prompts, reports an input error or calls the service
                        // once. The check at the end decides whether to go round again.
                        while (true)
                        {
                            loginCount++;
                            bool isInvalid = false;
                            // loginResult is still null on the first pass, so the dialog opens
                            // then only when a field is missing. On later passes an invalid reply
                            // from the previous call also reopens it.
                            if (loginResult != null)
                            {
                                isInvalid = Convert.ToBoolean(loginResult.IsInvalid);
                            }
                            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) || isInvalid)
                            {
                                loginFailed = false;
                                LoginWindow win = new LoginWindow();
                                win.Username = username;
                                win.Email = email;
                                win.Password = password;
                                // Closing the dialog without OK returns at once, which also skips
                                // Common.CheckUpdates and the exit log entries.
                                if (win.ShowDialog() != DialogResult.OK)
                                {
                                    cancelled = true;
                                    return;
                                }
                                email = win.Email;
                                username = win.Username;
                                password = win.Password;
                            }
                            // This check is still needed after the dialog, which may return with
                            // empty fields.
                            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                            {
                                // The format check runs locally before any request, so a malformed
                                // address costs no service call.
                                if (Common.ValidateEmail(email))
                                {
                                    // Sends the machine's time zone ID from TimeZoneInfo.Local
                                    // along with the credentials. The reply overwrites the field
                                    // that the session properties read.
                                    loginResult = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequest(loginService, "LoginTimeZone", new object[]
                                    {
                                    username,
                                    password,
                                    email,
                                    TimeZoneInfo.Local.Id
                                    });
                                    if (loginResult == null || loginResult.IsInvalid)
                                    {
                                        ShowLoginInvalidMessage();
                                    }
                                    else
                                    {
                                        // The company values are set before the expiry check, so
                                        // they hold the reply's company even when the licence has
                                        // expired.
                                        OwnerSessionName.OwnerParenComapnyName = loginResult.ParentCompanyName;
                                        OwnerSessionName.OwnerparenComapnyID = Convert.ToInt32(loginResult.ParentCompany_ID);
                                        // An expired licence shows a message and does not count as
                                        // success, so the loop continues. Clearing the password makes
                                        // the next pass open the dialog through the missing-field check.
                                        if (loginResult.IsExpired)
                                        {
                                            ShowLoginExpiredMessage();
                                            password = string.Empty;
                                        }
                                        else
                                        {
                                            // Internal users go through the same picker and
                                            // AdminLogin as in the cached branch. Here a picker
                                            // cancel sets cancelled, which ends the loop below.
                                            if (loginResult.IsInternalUser)
                                            {
                                                if (parentCompanies == null)
                                                {
                                                    LoadParentCompanies();
                                                }
                                                // An empty or failed company list shows an error and
                                                // leaves success false, so the loop can run another
                                                // pass.
                                                if (parentCompanies == null || parentCompanies.Length == 0)
                                                {
                                                    Common.ShowError(AddinResourceManager.GetString("msg_LoadParentCompaniesFailed"));
                                                }
                                                else
                                                {
                                                    NamespaceSelectionWindow window = new NamespaceSelectionWindow(parentCompanies);
                                                    if (lastNamespace != null)
                                                    {
                                                        window.SelectedNamespace = this.lastNamespace;
                                                    }

                                                    if (window.ShowDialog() != DialogResult.OK)
                                                    {
                                                        cancelled = true;
                                                    }
                                                    else
                                                    {
                                                        // The choice is kept for ParentCompany_Name and is
                                                        // preselected if the picker opens again in this
                                                        // call.
                                                        this.lastNamespace = window.SelectedNamespace;
                                                        cysaLin.LoginService.LoginResult loginResult2 = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequest(loginService, "AdminLogin", new object[]
												{
													username,
													password,
													email,
                                                    this.lastNamespace.ParentCompany_ID
												});
                                                        // Rejection or expiry only shows a message. success
                                                        // stays false and the loop goes on.
                                                        if (loginResult2 == null || loginResult2.IsInvalid)
                                                        {
                                                            this.ShowLoginInvalidMessage();
                                                        }
                                                        else if (loginResult2.IsExpired)
                                                        {
                                                            this.ShowLoginExpiredMessage();
                                                        }
                                                        else
                                                        {
                                                            success = true;
                                                            this.loginResult = loginResult2;
                                                            this.loginInfo.Username = username;
                                                            this.loginInfo.Password = password;
                                                            this.loginInfo.Email = email;
                                                            try
                                                            {
                                                                this.SaveLoginDataToRegistry();
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                this.ShowRegistryErrorMessage(ex);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Non-internal users succeed when the reply carries
                                                // a session ID of zero or more. If SaveAutoLoginInfo
                                                // throws, the registry write is skipped and the same
                                                // registry message is shown.
                                                if (loginResult.LoginSession_ID >= 0)
                                                {
                                                    success = true;
                                                    this.loginResult = this.loginResult;
                                                    this.loginInfo.Username = username;
                                                    this.loginInfo.Password = password;
                                                    this.loginInfo.Email = email;
                                                    try
                                                    {
                                                        atLogin.SaveAutoLoginInfo(loginResult);
                                                        this.SaveLoginDataToRegistry();
                                                    }
                                                    catch (Exception value)
                                                    {
                                                        ShowRegistryErrorMessage(value);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Clearing the email makes the next pass open the dialog
                                    // through the missing-field check.
                                    Common.ShowInformation("Invalid Email ID!");
                                    email = string.Empty;
                                    success = false;
                                }
                            }
                            else
                            {
                                // Reached when a field is still empty after the dialog. On the
                                // next pass the missing-field check reopens the dialog.
                                Common.ShowInformation("Please Enter Complete Login Details!");
                                success = false;
                            }
                            // Checked once per pass: success, a picker cancel or reaching 1000
                            // passes ends the loop. A cancelled login dialog has already returned.
                            if (success || cancelled || loginCount >= MaxLoginTries)
                            {
                                break;
                            }
                        }
                    }

                    // Runs after either branch whatever the outcome, unless the method returned
                    // early or a cancel exception was thrown.
                    Common.CheckUpdates();
            }
            catch (cysaLin.Exceptions.CanceledByUserException)
            {
                cancelled = true;
                ApplicationLog.AddFlat(this, LogSource.Exception, "LoginManager.CanceledByUserException");

            }
            ApplicationLog.Add(this, LogSource.Method, "Exit LoginManager.Login()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit LoginManager.Login()");
        }

        /// <summary>
        /// Same flow as Login, with these differences. LoginTimeZone goes through
        /// PerformRequestWithoutMsg. A non-expired reply with a session ID of zero or more is saved
        /// as the auto-login result for all user types. Installation details are reported at the
        /// end. With bPromptLoginDialog false the loop stops after its first pass, though a dialog
        /// still opens on that pass when a field is missing.
        /// </summary>
        public void AutoLogin(bool bPromptLoginDialog = true)
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter LoginManager.Login()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter LoginManager.Login()");

            int loginCount = 0;
            bool cancelled = false;
            bool success = false;
            string email = string.Empty;
            string username = string.Empty;
            string password = string.Empty;

            lastNamespace = null;

            try
            {
                cysaLin.LoginService.LoginService loginService = new cysaLin.LoginService.LoginService();
                loginService.Url = cysaLin.Properties.Settings.Default.BASE_URL + cysaLin.Properties.Settings.Default.URL_LoginService;
                

                
                WebRequestManager webReqManager = new WebRequestManager(AddinResourceManager.GetString("title_ValidatingUser"));

                // The cached result is handled as in Login, with the same picker and AdminLogin
                // step for internal users.
                AutoLogin atLogin = new AutoLogin();
                loginResult = atLogin.GetLoginResult();
                if (loginResult != null)
                {

                    OwnerSessionName.OwnerParenComapnyName = loginResult.ParentCompanyName;
                            OwnerSessionName.OwnerparenComapnyID = Convert.ToInt32(loginResult.ParentCompany_ID);
        
                    if (loginResult.IsInternalUser)
                    {
                        if (parentCompanies == null)
                        {
                            LoadParentCompanies();
                        }
                        if (parentCompanies == null || parentCompanies.Length == 0)
                        {
                            Common.ShowError(AddinResourceManager.GetString("msg_LoadParentCompaniesFailed"));
                        }
                        else
                        {
                            NamespaceSelectionWindow window = new NamespaceSelectionWindow(parentCompanies);
                            if (lastNamespace != null)
                            {
                                window.SelectedNamespace = this.lastNamespace;
                            }

                            if (window.ShowDialog() != DialogResult.OK)
                            {
                                cancelled = true;
                            }
                            else
                            {
                                if (this.loginInfo != null && this.loginInfo.Username != null && this.loginInfo.Username.Length > 0 && this.loginInfo.Password != null && this.loginInfo.Password.Length > 0 && (this.loginInfo.Email != null && this.loginInfo.Email.Length > 0))
                                {
                                    email = this.loginInfo.Email;
                                    username = this.loginInfo.Username;
                                    password = this.loginInfo.Password;
                                }
                                this.lastNamespace = window.SelectedNamespace;
                                cysaLin.LoginService.LoginResult loginResult2 = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequest(loginService, "AdminLogin", new object[]
				{
					username,
					password,
					email,
                    this.lastNamespace.ParentCompany_ID
				});
                                if (loginResult2 == null || loginResult2.IsInvalid)
                                {
                                    this.ShowLoginInvalidMessage();
                                }
                                else if (loginResult2.IsExpired)
                                {
                                    this.ShowLoginExpiredMessage();
                                }
                                else
                                {
                                    success = true;
                                    this.loginResult = loginResult2;
                                    this.loginInfo.Username = username;
                                    this.loginInfo.Password = password;
                                    this.loginInfo.Email = email;
                                    try
                                    {
                                        this.SaveLoginDataToRegistry();
                                    }
                                    catch (Exception ex)
                                    {
                                        this.ShowRegistryErrorMessage(ex);
                                    }
                                }
                            }
                        }




                    }




                }
                else
                {
                    // As in Login: stored credentials only when all three are present, then the
                    // Outlook default address for an empty email.
                    if (this.loginInfo != null && this.loginInfo.Username != null && this.loginInfo.Username.Length > 0 && this.loginInfo.Password != null && this.loginInfo.Password.Length > 0 && (this.loginInfo.Email != null && this.loginInfo.Email.Length > 0))
                    {
                        email = this.loginInfo.Email;
                        username = this.loginInfo.Username;
                        password = this.loginInfo.Password;
                    }
                    if (email == string.Empty)
                    {
                        email = OutlookConnector.GetDefaultEmail();
                    }
                    while (true)
                    {
                        loginCount++;
                        // This prompt only covers missing fields. The previous reply is checked
                        // separately below.
                        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                        {
                            LoginWindow win = new LoginWindow();
                            win.Username = username;
                            win.Email = email;
                            win.Password = password;
                            if (win.ShowDialog() != DialogResult.OK)
                            {
                                cancelled = true;
                                return;
                            }
                            // Input replaces only the working values, and loginInfo changes only
                            // on success.
                            email = win.Email;
                            username = win.Username;
                            password = win.Password;
                        }


                        // From the second pass on, a missing or invalid previous reply reopens the
                        // dialog prefilled with the last input. After a rejection on pass 1, for
                        // example, pass 2 shows the values just refused.
                        if (loginCount > 1 && (loginResult == null || loginResult.IsInvalid))
                        {
                            LoginWindow win = new LoginWindow();
                            win.Username = username;
                            win.Email = email;
                            win.Password = password;
                            if (win.ShowDialog() != DialogResult.OK)
                            {
                                cancelled = true;
                                return;
                            }
                            email = win.Email;
                            username = win.Username;
                            password = win.Password;
                        }

                        if (!cancelled)
                        {
                            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                            {
                                if (Common.ValidateEmail(email))
                                {

                                    // Unlike Login, this uses PerformRequestWithoutMsg. A null or
                                    // invalid reply still shows the invalid-login message.
                                    loginResult = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequestWithoutMsg(loginService, "LoginTimeZone", new object[]
                                    {
                                    username,
                                    password,
                                    email,
                                    TimeZoneInfo.Local.Id
                                    });
                                    if (loginResult == null || loginResult.IsInvalid)
                                    {
                                        ShowLoginInvalidMessage();
                                    }
                                    else
                                    {
                                        OwnerSessionName.OwnerParenComapnyName = loginResult.ParentCompanyName;
                                        OwnerSessionName.OwnerparenComapnyID = Convert.ToInt32(loginResult.ParentCompany_ID);
                                        // As in Login, clearing the password on expiry makes the
                                        // next pass prompt through the missing-field check.
                                        if (loginResult.IsExpired)
                                        {
                                            ShowLoginExpiredMessage();
                                            password = string.Empty;
                                        }
                                        else
                                        {
                                            if (loginResult.IsInternalUser)
                                            {
                                                if (parentCompanies == null)
                                                {
                                                    LoadParentCompanies();
                                                }
                                                if (parentCompanies == null || parentCompanies.Length == 0)
                                                {
                                                    Common.ShowError(AddinResourceManager.GetString("msg_LoadParentCompaniesFailed"));
                                                }
                                                else
                                                {
                                                    NamespaceSelectionWindow window = new NamespaceSelectionWindow(parentCompanies);
                                                    if (lastNamespace != null)
                                                    {
                                                        window.SelectedNamespace = this.lastNamespace;
                                                    }

                                                    if (window.ShowDialog() != DialogResult.OK)
                                                    {
                                                        cancelled = true;
                                                    }
                                                    else
                                                    {
                                                        this.lastNamespace = window.SelectedNamespace;
                                                        cysaLin.LoginService.LoginResult loginResult2 = (cysaLin.LoginService.LoginResult)webReqManager.PerformRequest(loginService, "AdminLogin", new object[]
												{
													username,
													password,
													email,
                                                    this.lastNamespace.ParentCompany_ID
												});
                                                        if (loginResult2 == null || loginResult2.IsInvalid)
                                                        {
                                                            this.ShowLoginInvalidMessage();
                                                        }
                                                        else if (loginResult2.IsExpired)
                                                        {
                                                            this.ShowLoginExpiredMessage();
                                                        }
                                                        else
                                                        {
                                                            success = true;
                                                            this.loginResult = loginResult2;
                                                            this.loginInfo.Username = username;
                                                            this.loginInfo.Password = password;
                                                            this.loginInfo.Email = email;
                                                            try
                                                            {
                                                                this.SaveLoginDataToRegistry();
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                this.ShowRegistryErrorMessage(ex);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Same success rule as Login. Here the auto-login
                                                // result is saved by the separate check below
                                                // instead of inside this try.
                                                if (loginResult.LoginSession_ID >= 0)
                                                {
                                                    success = true;
                                                    this.loginResult = this.loginResult;
                                                    this.loginInfo.Username = username;
                                                    this.loginInfo.Password = password;
                                                    this.loginInfo.Email = email;
                                                    try
                                                    {
                                                        this.SaveLoginDataToRegistry();
                                                    }
                                                    catch (Exception value)
                                                    {
                                                        ShowRegistryErrorMessage(value);
                                                    }
                                                }
                                            }
                                            // Saves whatever the field holds when its session ID
                                            // is zero or more. After an internal success that is
                                            // the AdminLogin reply, otherwise it is the
                                            // LoginTimeZone reply.
                                            if (loginResult.LoginSession_ID >= 0)
                                            {
                                                atLogin.SaveAutoLoginInfo(loginResult);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Clearing the email makes the next pass open the dialog
                                    // through the missing-field check.
                                    Common.ShowInformation("Invalid Email ID!");
                                    email = string.Empty;
                                    success = false;
                                }
                            }
                            else
                            {
                                Common.ShowInformation("Please Enter Complete Login Details!");
                                success = false;
                            }
                        }
                        // bPromptLoginDialog false ends the loop after one pass whatever the
                        // outcome.
                        if (success || cancelled || loginCount >= MaxLoginTries || !bPromptLoginDialog)
                        {
                            break;
                        }
                    }
                }

                Common.CheckUpdates();

                // Installation details are reported after the login attempt whether or not it
                // succeeded. The session ID sent is whatever LoginSession_ID returns at that
                // point.
                InstallationHistoryManager.Instance.UpdateInstallationInfo(Config.Version.ToString(), OutlookVersion.GetOutlookVersion(), Common.GetMACAddress());
            }
            catch (cysaLin.Exceptions.CanceledByUserException)
            {
                cancelled = true;
                ApplicationLog.AddFlat(this, LogSource.Exception, "LoginManager.CanceledByUserException");

            }
            ApplicationLog.Add(this, LogSource.Method, "Exit LoginManager.Login()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit LoginManager.Login()");
        }
        

        /// <summary>
        /// Sets the session ID to -1, which makes IsConnected false. It requires a login result to
        /// exist and leaves the stored credentials and the auto-login file in place.
        /// </summary>
        public void Logout()
        {
            loginResult.LoginSession_ID = -1;
        }

        /// <summary>
        /// All registry failures share one message, with the exception passed to
        /// Common.ShowException for details.
        /// </summary>
        private void ShowRegistryErrorMessage(System.Exception e)
        {
            Common.ShowException(AddinResourceManager.GetString("msg_RegistrySaveFailed"), e);
        }

        /// <summary>
        /// Shows the incorrect-login message and records the failure in loginFailed.
        /// </summary>
        private void ShowLoginInvalidMessage()
        {
            Common.ShowError(AddinResourceManager.GetString("msg_LoginIncorrect"));
            this.loginFailed = true;
        }
        
        /// <summary>
        /// Shows the expiry message only. The loops clear the password themselves where a new
        /// prompt is wanted.
        /// </summary>
        private void ShowLoginExpiredMessage()
        {
            Common.ShowError(AddinResourceManager.GetString("msg_Expire"));
        }

        /// <summary>
        /// -1 stands for no session, both before any result exists and after Logout, and
        /// IsConnected relies on that.
        /// </summary>
        public int LoginSession_ID
        {
            get
            {
                int retVal = -1;
                if (this.loginResult != null)
                {
                    retVal = this.loginResult.LoginSession_ID;
                }
                return retVal;
            }
        }
        /// <summary>
        /// Like LoginSession_ID, falls back to -1 when no result is held.
        /// </summary>
        public int User_ID
        {
            get 
            {
                int retVal = -1;
                if (this.loginResult != null)
                {
                    retVal = this.loginResult.User_ID;
                }
                return retVal;
            }
        }
        /// <summary>
        /// Also -1 without a result. After an internal login it is the AdminLogin reply's company,
        /// not necessarily the picked namespace.
        /// </summary>
        public int ParentCompany_ID
        {
            get 
            {
                int retVal = -1;
                if (this.loginResult != null)
                {
                    retVal = this.loginResult.ParentCompany_ID;
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reads the stored credentials rather than the service result, so it can return the
        /// registry username before any login in this session.
        /// </summary>
        public string User_Name
        {
            get 
            {
                string retVal = "";
                if (this.loginInfo != null)
                {
                    retVal = this.loginInfo.Username;
                }
                return retVal;
            }
        }
        /// <summary>
        /// Like User_Name, this comes from loginInfo and can reflect the registry before any login.
        /// </summary>
        public string Email_ID
        {
            get
            {
                string retVal = "";
                if (this.loginInfo != null)
                {
                    retVal = this.loginInfo.Email;
                }
                return retVal;
            }
        }
        /// <summary>
        /// A company picked by an internal user overrides the result's name. If the result names
        /// one company and the picked namespace another, the picked one is returned. Empty when
        /// neither exists.
        /// </summary>
        public string ParentCompany_Name
        {
            get 
            {
                string retVal = string.Empty;
                if (this.loginResult != null)
                {
                    retVal = this.loginResult.ParentCompanyName;
                }
                if (this.lastNamespace != null)
                {
                    retVal = this.lastNamespace.ParentCompanyName;
                }
                return retVal;
            }
        }
        /// <summary>
        /// True for any session ID of zero or more, so both Logout's -1 and the no-result -1 read
        /// as disconnected.
        /// </summary>
        public bool IsConnected
        {
            get 
            {
                return this.LoginSession_ID >= 0;
            }
        }
        /// <summary>
        /// This property, IsInternalUser and Reseller_ID read loginResult without a null check, so
        /// callers must use them only after a result exists.
        /// </summary>
        public bool IsManualReseller
        {
            get
           
            {
                
                return this.loginResult.IsManualResellerNS;
            }
        }

        public bool IsInternalUser
        {
            get
            {

                return this.loginResult.IsInternalUser;
            }
        }
        public int Reseller_ID
        {
            get
            {

                return this.loginResult.Reseller_ID;
            }
        }

        /// <summary>
        /// Unlike the properties above, returns false when no result is held.
        /// </summary>
        public bool IsReseller
        {
            get 
            {
                if (this.loginResult == null)
                {
                    return false;
                }
                return this.loginResult.IsReseller;
            }
        }

        /// <summary>
        /// -1 when no result is held.
        /// </summary>
        public int DefaultPromotion_ID
        {
            get 
            {
                int retVal = -1;
                if (this.loginResult != null)
                {
                    retVal = this.loginResult.DefaultPromotion_ID;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Opens or creates the HKCU subkey and writes the three credentials encrypted with
        /// Common.Encrypt. Exceptions propagate, and every caller catches them to show the registry
        /// message.
        /// </summary>
        private void SaveLoginDataToRegistry()
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegistryKeyName);
            regKey.SetValue("Username", Common.Encrypt(this.loginInfo.Username));
            regKey.SetValue("Password", Common.Encrypt(this.loginInfo.Password));
            regKey.SetValue("Email", Common.Encrypt(this.loginInfo.Email));
            regKey.Close();
        }
       /// <summary>
       /// Removes the three credential values, creating the subkey if it is absent. The false
       /// argument keeps a missing value from throwing, so repeated calls do not fail.
       /// </summary>
       internal static  void DeleteLoginDataToRegistry()
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegistryKeyName);
            regKey.DeleteValue("Username", false);
            regKey.DeleteValue("Password", false);
            regKey.DeleteValue("Email", false);
            regKey.Close();
        }
        /// <summary>
        /// Missing values default to an empty string before decryption. Exceptions are not caught
        /// here, and the constructor turns them into an empty loginInfo.
        /// </summary>
        public LoginInfo LoadLoginDataFromRegistry()
        {
            LoginInfo loginInfo = new LoginInfo();
            // CreateSubKey rather than OpenSubKey, so the key exists after the first read even if
            // nothing was ever saved.
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegistryKeyName);
            try
            {
                loginInfo.Username = Common.Decrypt(Common.NullSafe(regKey.GetValue("Username", string.Empty)));
                loginInfo.Password = Common.Decrypt(Common.NullSafe(regKey.GetValue("Password", string.Empty)));
                loginInfo.Email = Common.Decrypt(Common.NullSafe(regKey.GetValue("Email", string.Empty)));
                // Also reads ParentCompanyName into ParencompnyName. In this class the value is
                // only read, never written.
                loginInfo.ParencompnyName = Common.Decrypt(Common.NullSafe(regKey.GetValue("ParentCompanyName", string.Empty)));
            }
            finally
            {
                // The finally block closes the key even when decryption throws, before the
                // constructor's catch runs.
                regKey.Close();
            }
            return loginInfo;
        }

        /// <summary>
        /// Fetches GetParentCompanies and copies each CompanyTransport's ID and name, in order,
        /// into a NamespaceRecord. A null reply, or one that is not a CompanyTransport array, makes
        /// the as cast yield null, so parentCompanies becomes null and callers report failure and
        /// fetch again next time. An empty array is cached and not fetched again.
        /// </summary>
        private void LoadParentCompanies()
        {
            NamespaceRecord[] records = null;

            cysaLin.LoginService.LoginService loginService = new cysaLin.LoginService.LoginService();
            loginService.Url = cysaLin.Properties.Settings.Default.BASE_URL + cysaLin.Properties.Settings.Default.URL_LoginService;
            
            WebRequestManager webReqManager = new WebRequestManager("Initializing...");

            cysaLin.LoginService.CompanyTransport[] result = webReqManager.PerformRequest(loginService, "GetParentCompanies", new object[0]) as cysaLin.LoginService.CompanyTransport[];

            if (result != null)
            {
                records = new NamespaceRecord[result.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    records[i] = new NamespaceRecord();
                    records[i].ParentCompany_ID = result[i].ID;
                    records[i].ParentCompanyName = result[i].Name;
                }
            }
        
            this.parentCompanies = records;
        }

        /// <summary>
        /// Shows the message, a colon, a line break and the text for the code. For example, ("Login
        /// failed", -2) shows "Login failed:" with "License has expired." on the next line. Any
        /// code outside the enum gives "no data available.".
        /// </summary>
        private void TranslateError(string message, int loginResult)
        {
            string loginResultString = "no data available.";
            switch (loginResult)
            {
                case (int)LoginErrors.WrongUsernameOrPassword:
                    loginResultString = "Wrong username or password.";
                    break;
                case (int)LoginErrors.LicenseExpired:
                    loginResultString = "License has expired.";
                    break;
                case (int)LoginErrors.Unknown:
                    loginResultString = "Unknown error occured.";
                    break;
            }
            Common.ShowError(message + ":" + "\n" + loginResultString);
        }
        /// <summary>
        /// Deletes AutoLogin.xml from Config.LogPath. Returns true only when the file existed and
        /// was deleted. A missing file returns false, and any exception from the check or the
        /// delete is swallowed and also returns false.
        /// </summary>
        public static bool LogoutResult()
        {
            string fileName = "AutoLogin.xml";
            string fileNamePath = Path.Combine(Config.LogPath, fileName);
            try
            {
                if (File.Exists(fileNamePath))
                {
                    File.Delete(fileNamePath);
                    return true;
                }
                else
                {
                    return false;

                }
            }
            catch
            {
                return false;

            }
        }

       
     
    }
}
