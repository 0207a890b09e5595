using System.Linq;
using cysaLin.Objects;
using cysaLin.ServerStandIn;
using Xunit;

namespace cysaLin.Tests
{
    public class SignatureTests : AddInTest
    {
        [Fact]
        public void TheBannerIsInTheNewMailAnotherReplacesItRemoveTakesItOutAndTheNextMailHasTheChoice()
        {
            // reseller.user has three banners, and the first one is already in a new mail.
            Host.SignIn("reseller.user");
            var mail = Host.NewMail();
            var ribbon = Globals.Ribbons[mail.GetInspector].RibbonMailComposer;
            Assert.Contains("banners/alpine.png", mail.HTMLBody);
            Assert.Equal(new[] { "Alpine Travel banner", "Blue Harbor banner", "Glacier Express banner" }, ribbon.ddlSignature.Items.Select(i => i.Label));
            // A session goes in first so the checks below show that swapping or removing the
            // banner leaves the rest of the body alone.
            var select = SelectSessionTests.Open<cysaLin.Forms.SelectSessionWindow>(mail);
            SelectSessionTests.Tick(select, "1=211#520");
            SelectSessionTests.Ok(select);

            ribbon.ddlSignature.Choose(1);
            Assert.Contains("banners/blueharbor.png", mail.HTMLBody);
            Assert.DoesNotContain("alpine", mail.HTMLBody);
            // No [SIGN_ placeholder may be left behind by the swap.
            Assert.DoesNotContain("[SIGN_", mail.HTMLBody);
            Assert.Contains("From the boat to your kitchen", mail.HTMLBody);
            // Choosing the second item stores 3, so the stored value is not the list position.
            Assert.Equal(3, ServerData.Snapshot().Users.Single(u => u.Username == "reseller.user").LastSelectedSignature);

            ribbon.btnRemoveSignature.PerformClick();
            Assert.DoesNotContain("banners/", mail.HTMLBody);
            Assert.Contains("From the boat to your kitchen", mail.HTMLBody);
            mail.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);

            // The next mail starts with the last chosen banner, even though the previous mail
            // removed it and was discarded.
            var next = Host.NewMail();
            Assert.Contains("banners/blueharbor.png", next.HTMLBody);
            Assert.Equal("Blue Harbor banner", Globals.Ribbons[next.GetInspector].RibbonMailComposer.ddlSignature.SelectedItem.Label);
            next.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void ABannerWithNoSessionLeavesTheNewMailWithoutItAndWithItsToolbar()
        {
            // With no session on signature 1, its banner must not go into a new mail.
            Host.WithServerData(d => d.Signatures.Single(s => s.Id == 1).Sessions.Clear(), () =>
            {
                Host.SignIn("normal.user");
                var shown = new System.Collections.Generic.List<string>();
                Microsoft.Office.Interop.Outlook.MailItem mail = null;
                // Any window is recorded and closed so the test cannot hang; the list must stay
                // empty.
                Dialogs.Run(() => mail = Host.NewMail(), form => { shown.Add(form.Text); form.Close(); });
                Assert.Empty(shown);
                Assert.DoesNotContain("banners/", mail.HTMLBody);
                // Finding the Insert button is the check that the toolbar is still there.
                Host.Toolbar<Microsoft.Office.Core.CommandBarButton>(mail, "Insert");
                mail.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
            });
        }
    }
}
