/*
 * Shows the contacts passed in as a read-only grid, bound directly as its data source, with one
 * Close button.
 */
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    public partial class ExportFailedContactsWindow : BaseForm
    {

        public ExportFailedContactsWindow(ContactsRecordView[] contacts)
        {
            InitializeComponent();

            grdContacts.DataSource = contacts;
        }
    }
}
