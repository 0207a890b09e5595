using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// A window that lists contacts with a Remove tick each, before they are sent on: OK keeps
    /// the unticked ones.
    /// </summary>
    public class BaseVerificationWindow : BaseForm
    {
        /// <summary>
        /// Name of the column holding the ContactInfo itself. FillTable writes it and
        /// GetSelectedContacts reads it, so an override of InitializeTable must still add it.
        /// </summary>
        private const string ContactColumn = "Contact";

        protected SimpleButton btnOk;
        protected SimpleButton btnCancel;

        public BaseVerificationWindow()
        {
            // The DialogResult on each button closes the modal window without a click handler;
            // AcceptButton and CancelButton map Enter and Esc to them.
            this.btnOk = new SimpleButton { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(183, 364), Size = new Size(100, 26) };
            this.btnCancel = new SimpleButton { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 364), Size = new Size(100, 26) };
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
        }

        /// <summary>
        /// The columns: Remove, First_Name, Last_Name, Email, and the contact itself.
        /// </summary>
        protected virtual void InitializeTable(DataTable table)
        {
            // FillTable and GetSelectedContacts depend on these names and types.
            table.Columns.Add("Remove", typeof(bool));
            table.Columns.Add("First_Name", typeof(string));
            table.Columns.Add("Last_Name", typeof(string));
            table.Columns.Add("Email", typeof(string));
            table.Columns.Add(ContactColumn, typeof(ContactInfo));
        }

        protected void FillTable(DataTable table, ContactInfo[] contacts)
        {
            foreach (ContactInfo contact in contacts)
            {
                DataRow row = table.NewRow();
                // Every contact starts unticked, so OK with no changes keeps them all.
                row["Remove"] = false;
                row["First_Name"] = contact.First_Name;
                row["Last_Name"] = contact.Last_Name;
                row["Email"] = contact.Email;
                row[ContactColumn] = contact;
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// The contacts whose Remove is not ticked, in order.
        /// </summary>
        protected ContactInfo[] GetSelectedContacts(DataTable table)
        {
            List<ContactInfo> selected = new List<ContactInfo>();
            foreach (DataRow row in table.Rows)
            {
                // The bool cast needs a value in Remove; rows from FillTable always have one.
                if (!(bool)row["Remove"])
                {
                    selected.Add((ContactInfo)row[ContactColumn]);
                }
            }
            // Empty when every row is ticked or the table has no rows.
            return selected.ToArray();
        }
    }
}
