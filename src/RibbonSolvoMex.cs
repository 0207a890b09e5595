using Microsoft.Office.Tools.Ribbon;

namespace cysaLin
{
    /// <summary>
    /// The SolvoMex tab of Outlook's main window.
    /// </summary>
    public partial class RibbonSolvoMex
    {
        private void btnLogin_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnLogout_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnViewingReport_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnEditSignature_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnEmailTemplates_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnHelp_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnCheckForUpdates_Click(object sender, RibbonControlEventArgs e)
        {
        }
    }
}
