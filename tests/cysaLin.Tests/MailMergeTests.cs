using System;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Objects;
using cysaLin.ServerStandIn;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Tests
{
    public class MailMergeTests : AddInTest
    {
        /// <summary>Toolbar Mail Merge, the campaign picked in SelectCampaign, OK.</summary>
        private static void ChooseCampaign(Outlook.MailItem mail, string title)
        {
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "Mail Merge").Execute(), form =>
            {
                // Other forms, such as the wait window, are left alone.
                Control[] campaigns = form.Controls.Find("lstCampaigns", true);
                if (campaigns.Length == 0) return;
                ((ListBox)campaigns[0]).SelectedItem = title;
                Dialogs.Click(form, "btnOk");
            });
        }

        /// <summary>Send, then the mails in the folder with that subject once the window and the
        /// wait window closed.</summary>
        private static Outlook.MailItem[] Send(Outlook.MailItem mail, string subject, Outlook.OlDefaultFolders folder)
        {
            // The add-in takes over the send. The mail itself must stay unsent, and only the
            // per-contact copies go out.
            mail.Send();
            DateTime end = DateTime.Now.AddSeconds(30);
            // Pumps messages for up to 30 s until the inspector has closed and no form, including
            // the wait window, is still visible.
            while ((!mail.GetInspector.IsClosed || Application.OpenForms.Cast<Form>().Any(f => f.Visible)) && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(mail.GetInspector.IsClosed);
            Assert.False(mail.Sent);
            return Host.Outlook.Session.GetDefaultFolder(folder).Items.Cast<Outlook.MailItem>().Where(m => m.Subject == subject).ToArray();
        }

        private static Outlook.MailItem Summary()
        {
            // Earlier tests leave summaries in Sent Items, so only the newest one counts.
            return Host.Outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail).Items.Cast<Outlook.MailItem>()
                .Last(m => m.Subject.StartsWith("SolvoMex Mail Merge Summary"));
        }

        [Fact]
        public void ACampaignChosenFillsTheMailAndSendLeavesAPersonalisedCopyPerContactAndASummary()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            ChooseCampaign(mail, "Webinar Invitation");
            // A second campaign replaces the first one's body rather than adding to it.
            ChooseCampaign(mail, "Spring Newsletter");
            Assert.DoesNotContain("Recording of our monthly", mail.HTMLBody);
            Assert.Contains("Dear [FIRST_NAME] [LAST_NAME],", mail.HTMLBody);
            Assert.Contains("Take a three-minute tour", mail.HTMLBody);
            Assert.Equal("anna.berg@example.com; NewsletterSubscribers@GroupContacts802", mail.To);
            mail.Subject = "Spring in the shops";

            var copies = Send(mail, "Spring in the shops", Outlook.OlDefaultFolders.olFolderSentMail);
            // The group address in To is expanded, so four contacts give four copies, in this
            // order.
            Assert.Equal(new[] { "anna.berg@example.com", "carlos.diaz@example.com", "mei.chen@example.com", "david.okafor@example.com" }, copies.Select(c => c.To));
            string anna = copies[0].HTMLBody;
            Assert.Contains("Dear Anna Berg,</p><p>as Operations Manager at Harbor Logistics", anna);
            Assert.Contains("Dear Mei Chen,</p><p>as Owner at Lakeside Books", copies[2].HTMLBody);
            Assert.Contains("Take a three-minute tour", anna);
            Assert.Contains("banners/northwind.png", anna);
            // The copies must lose the detection call and the template marker.
            Assert.DoesNotContain("/detect.aspx", anna);
            Assert.DoesNotContain("SolvoMexTemplate", anna);
            string link = anna.Split(new[] { "/mailHandler/detector_here?params=" }, StringSplitOptions.None)[1];
            // The params value starts with an encrypted part, followed by the plain campaign id
            // and session type.
            Assert.StartsWith("&cid=5001&sessType=full", link.Substring(link.IndexOf('&')));

            NewsLetterRecord record = ServerData.Snapshot().NewsLetters.Last();
            Assert.Equal(901, record.Campaign);
            Assert.Equal("5001,5002,5003,5004", record.Contacts);
            // The encrypted part ties the link to the session and to the stored newsletter record.
            Assert.Contains("sessID=101&sentMailId=" + record.Id, Common.Decrypt(link.Split('&')[0]));

            var summary = Summary();
            Assert.Equal("normal.user@example.com", summary.To);
            Assert.Contains("Demo Mail Sent To Them</B><BR>\n1) anna.berg@example.com<BR>", summary.HTMLBody);
        }

        [Fact]
        public void DeferredCopiesMoveOnByTheIntervalAfterEachBunchAndACopyStillHoldingAPreviewLinkIsOnlyListed()
        {
            Host.SignIn("reseller.user");
            var mail = Host.NewMail();
            ChooseCampaign(mail, "Alpine Winter Offers");
            mail.To = "erik.larsen@example.com; tester@mail.example; george.miller@example.com";
            mail.Subject = "Winter offers, deferred";
            // Delivery starts at a fixed future time so the deferred times can be compared
            // exactly.
            DateTime start = DateTime.Today.AddDays(2);
            ThisAddIn.SendNow = false;
            // With three recipients and a bunch of 2, the time moves on once by 5 minutes. The
            // second delivered copy gets start + 5, and DeferredTime is left at start + 5.
            ThisAddIn.DeferredMailBunch = 2;
            ThisAddIn.DeferredMailInterval = 5;
            ThisAddIn.DeferredTime = start;
            Outlook.MailItem[] copies;
            try
            {
                copies = Send(mail, "Winter offers, deferred", Outlook.OlDefaultFolders.olFolderOutbox);
                Assert.Equal(start.AddMinutes(5), ThisAddIn.DeferredTime);
            }
            finally
            {
                // These settings are static and shared with other tests, so they go back to
                // immediate sending even if the send fails.
                ThisAddIn.SendNow = true;
                ThisAddIn.DeferredMailBunch = 0;
                ThisAddIn.DeferredMailInterval = 0;
            }
            Assert.Equal(new[] { "erik.larsen@example.com", "george.miller@example.com" }, copies.Select(c => c.To));
            Assert.Equal(new[] { start, start.AddMinutes(5) }, copies.Select(c => c.DeferredDeliveryTime));
            Assert.Contains("Dear George Miller,</p><p>our winter offers for Dockside Grill:", copies[1].HTMLBody);
            Assert.Contains("banners/", copies[0].HTMLBody);
            Assert.DoesNotContain("/detect.aspx", copies[0].HTMLBody);
            // The address that got no copy is listed in the summary under Please Try Again.
            Assert.Contains("Please Try Again</B><BR>\n1) tester@mail.example<BR>", Summary().HTMLBody);
        }
    }
}
