using Microsoft.Office.Tools.Ribbon;
using cysaLin.Objects;

namespace cysaLin
{
    /// <summary>
    /// The SolvoMex tab of Outlook's main window.
    /// </summary>
    public partial class RibbonSolvoMex
    {
        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
            LoginManager.Instance.Login();
        }

        /// <summary>
        /// Ends the session and forgets the saved one and the stored credentials.
        /// </summary>
        private void btnLogout_Click(object sender, RibbonControlEventArgs e)
        {
            // Logout runs only while connected, but the two calls after it run either way, so the
            // button also clears saved login data when no session is open.
            if (LoginManager.Instance.IsConnected)
            {
                LoginManager.Instance.Logout();
            }
            LoginManager.LogoutResult();
            LoginManager.DeleteLoginDataToRegistry();
        }

        private void btnViewingReport_Click(object sender, RibbonControlEventArgs e)
        {
            Common.OpenViewingReport();
        }

        private void btnEditSignature_Click(object sender, RibbonControlEventArgs e)
        {
            Common.OpenEditSign();
        }

        private void btnEmailTemplates_Click(object sender, RibbonControlEventArgs e)
        {
            Common.OpenEmailTemplates();
        }

        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
            Common.OpenAboutSolvoMex();
        }

        private void btnHelp_Click(object sender, RibbonControlEventArgs e)
        {
            Common.OpenURI(Common.HelpURI);
        }

        private void btnCheckForUpdates_Click(object sender, RibbonControlEventArgs e)
        {
            Common.CheckUpdates();
        }
    }
}
