using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Salesforce;
using cysaLin.ServerStandIn;
using DevExpress.XtraGrid;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Tests
{
    public class SalesforceTests : AddInTest
    {
        private static string[] Rows(Form form, string grid, params string[] columns)
        {
            var table = (DataTable)((GridControl)form.Controls.Find(grid, true)[0]).DataSource;
            // Cells are joined with "|" in the order of the columns asked for. An empty database
            // cell gives an empty string, as in the lead rows.
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => r[c]))).ToArray();
        }

        private static void SearchWhat(Form form, string text)
        {
            ((TabControl)form.Controls.Find("tabControl1", true)[0]).SelectedIndex = 1;
            form.Controls.Find("tbSearchTextWhat", true)[0].Text = text;
            Dialogs.Click(form, "btnSearchWhat");
        }

        private static void Pick(Form form, string grid, int row)
        {
            // The grid's first child is the DataGridView. Setting its current cell selects that
            // row.
            var view = (DataGridView)form.Controls.Find(grid, true)[0].Controls[0];
            view.CurrentCell = view.Rows[row].Cells[0];
        }

        [Fact]
        public void SendAndAddRecordsATaskForTheChosenWhoAndWhatAndSendsTheMailAndCancelSendsNothing()
        {
            Host.SignIn("normal.user");
            var mail = Host.NewMail();
            mail.To = "Ann Lee <ann.lee@harbor-logistics.example>";
            mail.Subject = "Fleet renewal";
            mail.Body = "Dear Ann,\nhere is the offer.";
            var sendAndAdd = Host.Toolbar<CommandBarButton>(mail, "Send && Add to SF");
            int tasks = SalesforceData.Tasks.Count;
            // Cancel must neither send the mail nor create a task.
            Dialogs.Run(() => sendAndAdd.Execute(), form => Dialogs.Click(form, "btnCancel"));
            Assert.False(mail.Sent);
            Assert.Equal(tasks, SalesforceData.Tasks.Count);

            string message = null;
            Dialogs.Run(() => sendAndAdd.Execute(), form =>
            {
                message = Dialogs.TextOf(form, "memoMessage");
                SearchWhat(form, "harbor");
                // Row 1 is the second result of the "harbor" search.
                Pick(form, "grdWhatResults", 1);
                Dialogs.Click(form, "btnAdd");
            });
            var task = SalesforceData.Tasks.Last();
            // The memo shows line breaks as CR LF, so CR is dropped before comparing.
            Assert.Equal("Dear Ann,\nhere is the offer.", message.Replace("\r", ""));
            Assert.Equal(new[] { "003000000000001", "001000000000001", "Email: Fleet renewal", "Completed", message },
                new[] { task.WhoId, task.WhatId, task.Subject, task.Status, task.Description });
            Assert.True(mail.Sent);
            // The sent mail ends up in Sent Items.
            Assert.Equal("Sent Items", ((Outlook.MAPIFolder)mail.Parent).Name);
        }

        [Fact]
        public void TheSalesforceAddInsOwnSendAndAddButtonsAreHidden()
        {
            var mail = Host.NewMail();
            Func<string, string, CommandBarButton> salesforceToolbar = (name, caption) =>
            {
                // Builds the toolbars the way the Salesforce add-in would. Each bar also gets an
                // "Add Email" button, which must stay visible.
                CommandBar bar = mail.GetInspector.CommandBars.Add(name, MsoBarPosition.msoBarTop, false, true);
                var other = (CommandBarButton)bar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
                other.Caption = "Add Email";
                var button = (CommandBarButton)bar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
                button.Caption = caption;
                bar.Visible = true;
                return button;
            };
            var v1 = salesforceToolbar("salesforce.com", "Send and Add to Salesforce");
            var v2 = salesforceToolbar("Salesforce Outlook Edition Email", "Send and Add");
            var watch = Stopwatch.StartNew();
            while ((v1.Visible || v2.Visible) && watch.Elapsed.TotalSeconds < 5) Thread.Sleep(100);
            Assert.False(v1.Visible || v2.Visible);
            Assert.True(mail.GetInspector.CommandBars["salesforce.com"].Controls["Add Email"].Visible);
            mail.Close(Outlook.OlInspectorClose.olDiscard);
        }

        [Fact]
        public void WhoListsContactsWithTheirAccountAndLeadsAndWhatListsOnlySearchableTypes()
        {
            Assert.NotNull(Host.Outlook);
            string[] who = null, what = null, cases = null;
            // The Who grid is filled as the window opens, from the address it is given.
            Dialogs.Run(() => new AddEmailWindow("ann.lee@harbor-logistics.example", "Hello").ShowDialog(), form =>
            {
                who = Rows(form, "grdWhoResults", "ObjectType", "FullName", "Account", "AccountSite", "Email");
                SearchWhat(form, "harbor");
                what = Rows(form, "grdWhatResults", "ObjectType", "Name", "Account", "Stage");
                // A case is found by its number.
                SearchWhat(form, "00001027");
                cases = Rows(form, "grdWhatResults", "ObjectType", "Name", "Account", "Stage");
                Dialogs.Click(form, "btnCancel");
            });
            Assert.Equal(new[]
            {
                "Contact|Ann Lee|Harbor Logistics|Boston|ann.lee@harbor-logistics.example",
                "Lead|Ann Lee|||ann.lee@harbor-logistics.example"
            }, who);
            // Asset "Harbor Logistics fleet scanners" is not searchable in the stand-in's org.
            Assert.Equal(new[]
            {
                "Opportunity|Harbor Logistics renewal|Harbor Logistics|Negotiation/Review",
                "Account|Harbor Logistics||",
                "Campaign|Harbor Logistics spring webinar||"
            }, what);
            Assert.Equal(new[] { "Case|00001027|Harbor Logistics|Working" }, cases);
        }

        [Fact]
        public void ASearchWithoutMatchesShowsTheNotFoundMessage()
        {
            Assert.NotNull(Host.Outlook);
            string who = null, what = null;
            Dialogs.Run(() => new AddEmailWindow("nobody@nowhere.example", "Hello").ShowDialog(), form =>
            {
                // A message is read only while it is visible. If it never shows, the value stays
                // null and the check below fails.
                if (form.Controls.Find("lblWhoMessage", true)[0].Visible) who = Dialogs.TextOf(form, "lblWhoMessage");
                SearchWhat(form, "nothing like it");
                if (form.Controls.Find("lblWhatMessage", true)[0].Visible) what = Dialogs.TextOf(form, "lblWhatMessage");
                Dialogs.Click(form, "btnCancel");
            });
            Assert.Equal("Your search criteria returned no records. Please try again.", who);
            Assert.Equal(who, what);
        }
    }
}
