using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cysaLin.Forms;
using cysaLin.Objects;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Tests
{
    public class ContactsTests : AddInTest
    {
        private static Control Find(Form form, string name)
        {
            // Searches nested controls too; a missing name throws rather than giving null.
            return form.Controls.Find(name, true)[0];
        }

        private static void AddOutlookContact(string first, string last, string email)
        {
            var folder = Host.Outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
            var contact = (Outlook.ContactItem)folder.Items.Add(Outlook.OlItemType.olContactItem);
            contact.FirstName = first;
            contact.LastName = last;
            contact.Email1Address = email;
            contact.Save();
        }

        /// <summary>Ticks a check column of a grid's rows with these addresses, as a click on the cell does.</summary>
        private static void Tick(Form form, string grid, string column, params string[] emails)
        {
            // This sets the bound DataTable directly, so no grid events run.
            foreach (DataRow row in ((DataTable)((DevExpress.XtraGrid.GridControl)Find(form, grid)).DataSource).Rows)
            {
                if (emails.Contains((string)row["Email"])) row[column] = true;
            }
        }

        private static string[] Emails(Form form, string grid)
        {
            return ((DataTable)((DevExpress.XtraGrid.GridControl)Find(form, grid)).DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Email"]).ToArray();
        }

        /// <summary>Clicks the link label with that text in a letters or pages control.</summary>
        private static void ClickLink(Form form, string control, string text)
        {
            var label = Find(form, control).Controls.Cast<Control>().First(c => c.Text == text);
            // Control has no public way to raise Click, so the protected OnClick is called through
            // reflection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { EventArgs.Empty });
        }

        /// <summary>Presses the first of these buttons that a message box has.</summary>
        private static void Press(Form form, params string[] texts)
        {
            var buttons = form.Controls.Cast<Control>().OfType<ButtonBase>().ToList();
            ((IButtonControl)texts.Select(t => buttons.FirstOrDefault(b => b.Text.Replace("&", "") == t)).First(b => b != null)).PerformClick();
        }

        [Fact]
        public void ExportingThreeOutlookContactsStoresTwoInANewListAndShowsTheOneTheServiceHad()
        {
            Host.SignIn("normal.user");
            AddOutlookContact("Anna", "Berg", "anna.berg@example.com");
            AddOutlookContact("Paul", "Newman", "paul.newman@example.org");
            AddOutlookContact("Rita", "Stone", "rita.stone@example.org");
            var mail = Host.NewMail();
            string[] failed = null;
            bool openAfterRefusedOk = false;
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "Export to DM").Execute(), form =>
            {
                if (form is ViewOutllokContactWindow)
                {
                    Tick(form, "grdContacts", "Import", "anna.berg@example.com", "paul.newman@example.org", "rita.stone@example.org");
                    Dialogs.Click(form, "btnAdd");
                }
                else if (form is ExportContactsDirectVerificationWindow)
                {
                    // Clicked from the window's own loop: the refusal's message box is answered meanwhile.
                    form.BeginInvoke((Action)(() =>
                    {
                        Dialogs.Click(form, "btnOk");
                        openAfterRefusedOk = form.Visible;
                        ((CheckBox)Find(form, "chkExportToNewMailingList")).Checked = true;
                        Find(form, "txtContactListName").Text = "Fair 2026";
                        Dialogs.Click(form, "btnOk");
                    }));
                }
                else if (form is ExportFailedContactsWindow)
                {
                    // The service already had anna.berg, so hers is the only failed address; the
                    // other two go into the new list.
                    failed = ((ContactsRecordView[])((DevExpress.XtraGrid.GridControl)Find(form, "grdContacts")).DataSource).Select(c => c.Email1).ToArray();
                    Dialogs.Click(form, "btnClose");
                }
                else if (!(form is WaitWindow))
                {
                    // Any other message box is answered with OK.
                    Press(form, "OK");
                }
            });
            mail.Close(Outlook.OlInspectorClose.olDiscard);

            Assert.True(openAfterRefusedOk);
            Assert.Equal(new[] { "anna.berg@example.com" }, failed);
            var list = ContactsManager.GetAllGroupContactsList().Single(l => l.GroupName == "Fair 2026");
            Assert.Equal(new[] { "paul.newman@example.org", "rita.stone@example.org" }, ContactsManager.GetContactsByGroupID(list.GroupContactID).Select(c => c.Email1).OrderBy(e => e));
        }

        [Fact]
        public void TheOutlookContactsWindowFiltersByLetterAndAddressAndKeepsTicksAcrossPages()
        {
            Host.SignIn("normal.user");
            for (int i = 1; i <= 12; i++)
            {
                AddOutlookContact("Q", "Quinn" + i.ToString("00"), "q" + i.ToString("00") + "@quinn.example");
            }
            var mail = Host.NewMail();
            string total = null;
            string[][] pages = new string[5][];
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "Export to DM").Execute(), form =>
            {
                var window = form as ViewOutllokContactWindow;
                if (window == null)
                {
                    Dialogs.Click(form, "btnCancel");
                    return;
                }
                // With the letter Q chosen, only the twelve Quinn contacts remain.
                ClickLink(form, "quickSearchControl", "Q");
                ((ComboBox)Find(form, "cbPerPage")).SelectedItem = "10";
                total = Dialogs.TextOf(form, "lblTotal");
                // At ten per page, the first page holds q01 to q10 and the second holds q11 and
                // q12.
                pages[0] = Emails(form, "grdContacts");
                Tick(form, "grdContacts", "Import", "q01@quinn.example");
                ClickLink(form, "pageNavigationControl", "Next>");
                pages[1] = Emails(form, "grdContacts");
                Tick(form, "grdContacts", "Import", "q12@quinn.example");
                Find(form, "tbKeyword").Text = "q05@";
                // The keyword search replaces the letter filter and leaves only q05.
                Dialogs.Click(form, "btnSearch");
                pages[2] = Emails(form, "grdContacts");
                ((ComboBox)Find(form, "cbPerPage")).SelectedItem = "20";
                // Raising the page size must keep the keyword filter in force.
                pages[4] = Emails(form, "grdContacts");
                Dialogs.Click(form, "btnAdd");
                // Ticks made on other pages and before the search must survive into the selection:
                // q01 and q12.
                pages[3] = window.SelectedContacts.Select(c => c.Email1).OrderBy(e => e).ToArray();
            });
            mail.Close(Outlook.OlInspectorClose.olDiscard);

            Assert.Equal("12 contact(s).", total);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "q" + i.ToString("00") + "@quinn.example"), pages[0]);
            Assert.Equal(new[] { "q11@quinn.example", "q12@quinn.example" }, pages[1]);
            Assert.Equal(new[] { "q05@quinn.example" }, pages[2]);
            Assert.Equal(pages[2], pages[4]);
            Assert.Equal(new[] { "q01@quinn.example", "q12@quinn.example" }, pages[3]);

            // At their own default size the letters show Z; a rebuild of the page links disposes the
            // old ones, and a lower page count takes a page past it to the new last page.
            using (var letters = new cysaLin.Controls.QuickSearchControl())
            using (var pager = new cysaLin.Controls.PageNavigationControl { PageCount = 5, PageNumber = 5 })
            {
                // Every letter link, Z included, must fit inside the control's default width.
                Assert.True(letters.Controls.Cast<Control>().Max(c => c.Right) <= letters.Width);
                var oldLinks = pager.Controls.Cast<Control>().Where(c => c.Text == "|" || c.Text == "5").ToList();
                pager.PageCount = 3;
                Assert.All(oldLinks, c => Assert.True(c.IsDisposed));
                // Page 5 is past the new count of 3, so it moves to the last page, 3, where Next
                // is disabled.
                Assert.Equal(3, pager.PageNumber);
                Assert.False(pager.Controls.Find("lblNext", false)[0].Enabled);
            }
        }

        /// <summary>Import from DM with these contacts ticked, answering an overwrite prompt.</summary>
        private static void Import(Outlook.MailItem mail, string overwrite, params string[] emails)
        {
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "Import from DM").Execute(), form =>
            {
                if (form is ImportDMContactsWindow)
                {
                    Tick(form, "grdContacts", "AddToAB", emails);
                    Dialogs.Click(form, "btnOk");
                }
                else if (form is ImportContactsVerificationWindow)
                {
                    Dialogs.Click(form, "btnOk");
                }
                else if (!(form is WaitWindow))
                {
                    // The overwrite answer is pressed when the box has it; otherwise OK is
                    // pressed.
                    Press(form, overwrite, "OK");
                }
            });
        }

        [Fact]
        public void ImportedServiceContactsLandInSolvoMexContactsWithTheirIdsAndAnOverwriteIsAsked()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            Import(mail, "No", "carlos.diaz@example.com", "mei.chen@example.com");
            var folder = Host.Outlook.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts).Folders["SolvoMex contacts"];
            var imported = folder.Items.Cast<Outlook.ContactItem>().ToList();
            // Each imported contact carries its service id in the ContactID user property.
            Assert.Equal(new[] { "carlos.diaz@example.com 5002", "mei.chen@example.com 5003" },
                imported.Select(c => c.Email1Address + " " + c.UserProperties.Find("ContactID", null).Value).OrderBy(s => s));

            var mei = imported.Single(c => c.FirstName == "Mei");
            mei.JobTitle = "Changed here";
            mei.Save();
            Import(mail, "No", "mei.chen@example.com");
            // Answering No to the overwrite keeps the local change.
            Assert.Equal("Changed here", mei.JobTitle);
            Import(mail, "Yes", "mei.chen@example.com");
            // Answering Yes takes the service's value back.
            Assert.Equal("Owner", mei.JobTitle);

            // Cancelling the import's wait window adds nothing and tells of no contacts added.
            int messages = 0;
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "Import from DM").Execute(), form =>
            {
                if (form is ImportDMContactsWindow)
                {
                    Tick(form, "grdContacts", "AddToAB", "david.okafor@example.com");
                    Dialogs.Click(form, "btnOk");
                }
                else if (form is ImportContactsVerificationWindow)
                {
                    Dialogs.Click(form, "btnOk");
                }
                else if (form is WaitWindow)
                {
                    // Only the wait window for adding contacts is cancelled, so the ones shown
                    // earlier in the import finish.
                    if (((WaitWindow)form).Message.StartsWith("Adding Contacts")) Dialogs.Click(form, "btnCancel");
                }
                else
                {
                    messages++;
                    Press(form, "OK");
                }
            });
            // After a cancel no message box is expected and no contact is added: the folder still
            // holds the earlier two.
            Assert.Equal(0, messages);
            Assert.Equal(2, folder.Items.Count);
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void ContactsChosenInViewMyDMContactsToEmailBecomeRecipientsUnlessRemoved()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            Dialogs.Run(() => Host.Toolbar<CommandBarButton>(mail, "View my DM Contacts").Execute(), form =>
            {
                if (form is ViewDMContactsWindow)
                {
                    Tick(form, "grdContacts", "SendEmail", "david.okafor@example.com", "anna.berg@example.com");
                    // The click is queued so that it runs after this handler returns, from the
                    // window's own loop.
                    form.BeginInvoke((Action)(() => Dialogs.Click(form, "btnOk")));
                }
                else if (form is ViewContactsVerificationWindow)
                {
                    // A contact ticked Remove here must not become a recipient, so only David is
                    // expected.
                    Tick(form, "grdSendEmail", "Remove", "anna.berg@example.com");
                    Dialogs.Click(form, "btnOk");
                }
            });
            Assert.Equal(new[] { "David Okafor <david.okafor@example.com>" }, mail.Recipients.Cast<Outlook.Recipient>().Select(r => r.Name + " <" + r.Address + ">"));
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }
    }
}
