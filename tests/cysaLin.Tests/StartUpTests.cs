using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace cysaLin.Tests
{
    public class StartUpTests : AddInTest
    {
        [Fact]
        public void StartUpShowsTheMainRibbonAndEachNewMailGetsTheComposeRibbon()
        {
            // The explorer gets only the main ribbon, with these items in tab and group order.
            // Each new mail gets exactly one compose ribbon.
            var main = RibbonRuntime.RibbonsFor(Host.Outlook.ActiveExplorer());
            var ribbon = Assert.IsType<RibbonSolvoMex>(Assert.Single(main));
            Assert.Equal(new[] { "Login", "Logout", "Viewing Report", "Edit Signature", "Email Templates", "About SolvoMex", "Help", "Check for Updates" },
                ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).Select(c => c.Label));

            var mail = Host.NewMail();
            Assert.IsType<RibbonMailComposer>(Assert.Single(RibbonRuntime.RibbonsFor(mail.GetInspector)));
        }
    }
}
