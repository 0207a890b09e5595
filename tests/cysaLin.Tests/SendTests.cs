using System.Linq;
using System.Windows.Forms;
using cysaLin.Forms;
using cysaLin.ServerStandIn;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Xunit;

namespace cysaLin.Tests
{
    public class SendTests : AddInTest
    {
        /// <summary>
        /// Signs in as normal.user and inserts the "Spring Catalogue Tour" session, which the
        /// tracked mail later records as "1=101".
        /// </summary>
        private static Outlook.MailItem MailWithSession(string to)
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            mail.To = to;
            mail.Subject = "Spring news";
            Host.Choose(Host.Toolbar<CommandBarComboBox>(mail, "sessionsComboBox"), "Spring Catalogue Tour");
            Host.Toolbar<CommandBarButton>(mail, "Insert").Execute();
            return mail;
        }

        [Fact]
        public void AMailWithASessionIsTrackedAndItsUnknownRecipientIsOfferedAsAContact()
        {
            var mail = MailWithSession("anna.berg@example.com; kim.lee@newco.example");
            // The first Done click leaves Title empty. Staying visible afterwards is how the
            // window shows it refused. The second click, with a title, closes it.
            bool refusedEmptyTitle = false;
            Dialogs.Run(() => mail.Send(), form =>
            {
                Assert.IsType<AddDMContactWindow>(form);
                Assert.Equal("kim.lee@newco.example", Dialogs.TextOf(form, "tbEmail"));
                Dialogs.Click(form, "btnDone");
                refusedEmptyTitle = form.Visible;
                form.Controls.Find("tbTitle", true)[0].Text = "Buyer";
                Dialogs.Click(form, "btnDone");
            });
            Assert.True(refusedEmptyTitle);
            var contact = ServerData.ContactsOf("normal.user").Single(c => c.Email1 == "kim.lee@newco.example");
            Assert.Equal(new[] { "Kim", "Lee", "Buyer", "Newco" }, new[] { contact.First_Name, contact.Last_Name, contact.BusinessTitle, contact.Company });
            var tracked = ServerData.Snapshot().SentMails.Last();
            // Recipients are stored joined by ";" without the space typed in the mail.
            Assert.Equal("anna.berg@example.com;kim.lee@newco.example", tracked.To);
            Assert.Equal("1=101", tracked.Sessions);
            Assert.Contains("[session_1=101]", tracked.Html);
            Assert.True(mail.Sent);
            Assert.Equal("Sent Items", ((Outlook.MAPIFolder)mail.Parent).Name);
        }

        [Fact]
        public void AnUnknownRecipientInOutlooksContactsIsAddedWithWhatOutlookKnows()
        {
            var outlookContact = (Outlook.ContactItem)Host.Outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts).Items.Add(Outlook.OlItemType.olContactItem);
            outlookContact.FullName = "lena park";
            outlookContact.CompanyName = "acme widgets";
            outlookContact.Email1Address = "lp@acme.example";
            outlookContact.Save();
            var mail = MailWithSession("lp@acme.example");
            // Any window during the send fails the test, because a recipient Outlook already knows
            // needs no prompt.
            Dialogs.Run(() => mail.Send(), form => Assert.Fail("no window expected: " + form.Text));
            var contact = ServerData.ContactsOf("normal.user").Single(c => c.Email1 == "lp@acme.example");
            // Outlook holds these in lower case; the server contact has them capitalized.
            Assert.Equal(new[] { "Lena", "Park", "Acme Widgets" }, new[] { contact.First_Name, contact.Last_Name, contact.Company });
        }

        [Fact]
        public void TrackViewingAsksTheBrowserForTheViewingReport()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            Host.Toolbar<CommandBarButton>(mail, "Track Viewing").Execute();
            // The mail is discarded, so the button only opens the report page and nothing is sent.
            Assert.Contains("/Report/Reports.aspx?&ld=", Host.BrowserPages().Last());
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }
    }
}
