/*
 * Lets the user review contacts before they are added. The contacts are copied into a DataTable
 * that is bound to the grid, and the label reports how many were passed in. SelectedContacts reads
 * the choice back from that same table.
 */
using System.Windows.Forms;
using System.Data;

using _Outlook = Microsoft.Office.Interop.Outlook;

using cysaLin.Objects;

namespace cysaLin.Forms
{
    public partial class ImportContactsVerificationWindow : BaseVerificationWindow
    {
        public ImportContactsVerificationWindow(ContactInfo[] contactInfos)
        {
            InitializeComponent();

            tblContacts = new DataTable("Contacts");
            InitializeTable(tblContacts);
            FillTable(tblContacts, contactInfos);

            grdContacts.DataSource = tblContacts;

            lblContacts.Text = "You selected " + contactInfos.Length + " contact(s) to add to your address book:";
        }

        public ContactInfo[] SelectedContacts
        {
            get
            {
                // This is computed from tblContacts on every read, so it reflects whatever the
                // user changed in the bound grid.
                return GetSelectedContacts(tblContacts);
            }
        }
    }
}
