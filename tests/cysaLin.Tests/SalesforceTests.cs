using System.Data;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Salesforce;
using DevExpress.XtraGrid;
using Xunit;

namespace cysaLin.Tests
{
    public class SalesforceTests : AddInTest
    {
        private static string[] Rows(Form form, string grid, params string[] columns)
        {
            var table = (DataTable)((GridControl)form.Controls.Find(grid, true)[0]).DataSource;
            return table.Rows.Cast<DataRow>().Select(r => string.Join("|", columns.Select(c => r[c]))).ToArray();
        }

        private static void SearchWhat(Form form, string text)
        {
            ((TabControl)form.Controls.Find("tabControl1", true)[0]).SelectedIndex = 1;
            form.Controls.Find("tbSearchTextWhat", true)[0].Text = text;
            Dialogs.Click(form, "btnSearchWhat");
        }

        [Fact]
        public void WhoListsContactsWithTheirAccountAndLeadsAndWhatListsOnlySearchableTypes()
        {
            Assert.NotNull(Host.Outlook);
            string[] who = null, what = null;
            Dialogs.Run(() => new AddEmailWindow("ann.lee@harbor-logistics.example", "Hello").ShowDialog(), form =>
            {
                who = Rows(form, "grdWhoResults", "ObjectType", "FullName", "Account", "AccountSite", "Email");
                SearchWhat(form, "harbor");
                what = Rows(form, "grdWhatResults", "ObjectType", "Name", "Account", "Stage");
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
        }

        [Fact]
        public void ASearchWithoutMatchesShowsTheNotFoundMessage()
        {
            Assert.NotNull(Host.Outlook);
            string who = null, what = null;
            Dialogs.Run(() => new AddEmailWindow("nobody@nowhere.example", "Hello").ShowDialog(), form =>
            {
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
