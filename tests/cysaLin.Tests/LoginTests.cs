using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Forms;
using cysaLin.Objects;
using cysaLin.ServerStandIn;
using Xunit;

namespace cysaLin.Tests
{
    public class LoginTests : AddInTest
    {
        /// <summary>
        /// The saved-session file. A refused login and a logout must both leave it absent.
        /// </summary>
        private static readonly string AutoLoginFile = Path.Combine(Config.LogPath, "AutoLogin.xml");

        /// <summary>Signs in with no saved session, answering the login window with the given
        /// password and each e-mail in turn (then Cancel), and tells which messages were shown.</summary>
        private static List<string> LoginWith(Action login, string password, params string[] emails)
        {
            var outlook = Host.Outlook;
            // Without these three steps a remembered session would sign in with no prompt, and the
            // login window under test would never appear.
            LoginManager.LogoutResult();
            LoginManager.DeleteLoginDataToRegistry();
            LoginManager.Instance = null;
            var messages = new List<string>();
            // Counts the e-mails used. Once all are spent, the next login window is cancelled,
            // which ends the sequence instead of prompting forever.
            int logins = 0;
            // Every form that opens during the login call comes here, in order, so the returned
            // list keeps the order in which the messages appeared.
            Dialogs.Run(login, form =>
            {
                if (form is LoginWindow && logins < emails.Length)
                {
                    var window = (LoginWindow)form;
                    window.Username = "normal.user";
                    window.Password = password;
                    window.Email = emails[logins++];
                    Dialogs.Click(form, "btnOk");
                }
                else if (form is LoginWindow)
                {
                    // The marker stands for the login window coming back after the listed
                    // messages.
                    messages.Add("login again");
                    Dialogs.Click(form, "btnCancel");
                }
                else if (form.Controls.Find("lblMessage", true).Length == 0)
                {
                    // Common.ShowInformation opens a plain MessageBox, whose text Mono keeps in msgbox_text.
                    messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    form.Close();
                }
                else
                {
                    // The add-in's own message windows carry lblMessage and close through their OK
                    // button.
                    messages.Add(Dialogs.TextOf(form, "lblMessage"));
                    Dialogs.Click(form, "btnOk");
                }
            });
            return messages;
        }

        [Fact]
        public void AWrongPasswordOrAMalformedEmailIsRefusedAndTheLoginWindowComesAgain()
        {
            try
            {
                // A wrong password shows the incorrect-login message and then the window again. A
                // malformed address is refused before any licence check.
                Assert.Equal(new[] { AddinResourceManager.GetString("msg_LoginIncorrect"), "login again" }, LoginWith(() => LoginManager.Instance.Login(), "wrong", "normal.user@example.com"));
                Assert.Equal(new[] { "Invalid Email ID!", "login again" }, LoginWith(() => LoginManager.Instance.Login(), "Northwind#1", "normal.user at example"));
                // The sign-in of a mail merge sent while signed out: the dialog comes again after an
                // expired licence and after a malformed e-mail.
                Assert.Equal(new[] { AddinResourceManager.GetString("msg_Expire"), "Invalid Email ID!", "login again" },
                    LoginWith(() => LoginManager.Instance.AutoLogin(true), "Northwind#1", "normal.user@example.com", "normal.user at example"));
                // After the final Cancel the manager stays disconnected.
                Assert.False(LoginManager.Instance.IsConnected);
            }
            finally
            {
                // Tests share one host, so each test ends signed in again as normal.user for
                // whichever test runs next.
                Host.SignIn("normal.user");
            }
        }

        [Fact]
        public void TheRightPasswordIsRefusedAsExpiredAndTheLoginWindowComesAgain()
        {
            try
            {
                Assert.Equal(new[] { AddinResourceManager.GetString("msg_Expire"), "login again" }, LoginWith(() => LoginManager.Instance.Login(), "Northwind#1", "normal.user@example.com"));
                Assert.False(LoginManager.Instance.IsConnected);
                // A refused login writes no saved session.
                Assert.False(File.Exists(AutoLoginFile));
            }
            finally
            {
                Host.SignIn("normal.user");
            }
        }

        [Fact]
        public void ASavedSessionSignsInWithNoPromptAndReportsTheInstallation()
        {
            Host.SignIn("normal.user");
            Assert.True(LoginManager.Instance.IsConnected);
            // The sign-in reports the installation under the same session id that the manager
            // holds.
            Assert.Equal(1001, LoginManager.Instance.LoginSession_ID);
            var record = ServerData.Installations.Last();
            Assert.Equal(1001, record.LoginSession);
            Assert.Equal("Outlook2010", record.OutlookVersion);
            Assert.Equal(Common.GetMACAddress(), record.Mac);
        }

        [Fact]
        public void AnInternalUserPicksACompanyAndStaysSignedInOnTheSavedSessionWhenItsLicenceIsExpired()
        {
            var companies = new List<string>();
            var messages = new List<string>();
            try
            {
                // OK is clicked on the company list without changing the selection.
                Dialogs.Run(() => Host.SignIn("internal.user"), form =>
                {
                    if (form is NamespaceSelectionWindow)
                    {
                        companies.AddRange(((ListBox)form.Controls.Find("lstNamespaces", true)[0]).Items.Cast<string>());
                        Dialogs.Click(form, "btnOk");
                    }
                    else
                    {
                        messages.Add(Dialogs.TextOf(form, "lblMessage"));
                        Dialogs.Click(form, "btnOk");
                    }
                });
                Assert.Contains("Northwind Media", companies);
                // The expired-licence message is the only one shown, and the session id still
                // comes from the saved session.
                Assert.Equal(new[] { AddinResourceManager.GetString("msg_Expire") }, messages);
                Assert.Equal(1004, LoginManager.Instance.LoginSession_ID);
            }
            finally
            {
                Host.SignIn("normal.user");
            }
        }

        [Fact]
        public void LogoutSignsOutAndForgetsTheSavedSession()
        {
            try
            {
                Host.SignIn("normal.user");
                // An explorer can carry several ribbons, so the add-in's ribbon is picked by type.
                var ribbon = Microsoft.Office.Tools.Ribbon.RibbonRuntime.RibbonsFor(Host.Outlook.ActiveExplorer()).OfType<RibbonSolvoMex>().Single();
                ribbon.btnLogout.PerformClick();
                Assert.False(LoginManager.Instance.IsConnected);
                Assert.False(File.Exists(AutoLoginFile));
            }
            finally
            {
                Host.SignIn("normal.user");
            }
        }

        [Fact]
        public void AnErrorReportReachesTheServiceEncryptedAndIsShown()
        {
            Host.SignIn("normal.user");
            string shown = null;
            Dialogs.Run(() => Common.ShowException("While testing", new InvalidOperationException("report me")), form =>
            {
                shown = Dialogs.TextOf(form, "lblMessage");
                Dialogs.Click(form, "btnOk");
            });
            Assert.Contains("report me", shown);
            // The report may reach the service only after the message has closed. This polls up to
            // 100 × 50 ms = 5 s before Single demands exactly one.
            for (int i = 0; i < 100 && !ServerData.ErrorReports.Any(r => r.Text.Contains("report me")); i++) Thread.Sleep(50);
            var report = ServerData.ErrorReports.Single(r => r.Text.Contains("report me"));
            Assert.Contains("UserName: normal.user", report.Text);
            // An empty rejected list means the service accepted the report as it arrived.
            Assert.Empty(ServerData.RejectedReports);
        }

        [Fact]
        public void SalutationsComeFromTheService()
        {
            Host.SignIn("normal.user");
            var salutations = SalutationManager.Instance.Salutations;
            Assert.Equal("Dear", salutations[1]);
            // Only entries whose company is 0 or 100 belong in the manager, so the count catches
            // entries that were added or dropped.
            Assert.Equal(ServerData.Snapshot().Salutations.Count(s => s.Company == 0 || s.Company == 100), salutations.Count);
        }
    }
}
