using System.Linq;
using cysaLin.Objects;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace cysaLin.Tests
{
    public class PortalTests : AddInTest
    {
        [Fact]
        public void PortalButtonsAskTheBrowserForTheirPagesWithTheEncryptedLoginData()
        {
            Host.SignIn("normal.user");
            var ribbon = (RibbonSolvoMex)RibbonRuntime.RibbonsFor(Host.Outlook.ActiveExplorer()).Single();
            var buttons = new[] { ribbon.btnViewingReport, ribbon.btnEditSignature, ribbon.btnEmailTemplates, ribbon.btnAbout, ribbon.btnHelp };
            foreach (var button in buttons) button.PerformClick();

            string[] log = Host.BrowserPages();
            // Earlier tests also open pages, so only the last five entries belong to these clicks.
            string[] pages = log.Skip(log.Length - buttons.Length).ToArray();
            Assert.Equal(new[] { "https://login.vendor-portal.example/Report/Reports.aspx?&ld=", "https://login.vendor-portal.example/ssbt/MyLibrary.aspx?view=5&ld=",
                "https://login.vendor-portal.example/DMTemplate/EmailTemplate.aspx?&ld=", "https://login.vendor-portal.example/SolvoMex/AboutSolvoMex.aspx?&ld=" },
                pages.Take(4).Select(page => page.Substring(0, page.IndexOf("ld=") + 3)));
            foreach (string page in pages.Take(4))
            {
                // Each portal page carries the signed-in user's e-mail, name and password.
                Assert.Equal("email=normal.user@example.com&username=normal.user&password=Northwind#1", Common.Decrypt(page.Substring(page.IndexOf("ld=") + 3)));
            }
            // Help opens its address as it is, with no login data.
            Assert.Equal(Common.HelpURI, pages[4]);

            var mail = Host.NewMail();
            Host.Toolbar<Microsoft.Office.Core.CommandBarButton>(mail, "SolvoMex\u2122").Execute();
            Host.Toolbar<Microsoft.Office.Core.CommandBarButton>(mail, "Help").Execute();
            // The inspector toolbar buttons open these pages without login data.
            Assert.Equal(new[] { "https://www.contenthost.example/it/#/index/contactUs", "https://www.vendor.example/it/#/index/contactUs" }, Host.BrowserPages().Skip(log.Length));
            mail.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
        }
    }
}
