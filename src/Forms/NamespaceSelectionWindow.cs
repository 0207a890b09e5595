using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// Lets an internal user pick the company to work for.
    /// </summary>
    public class NamespaceSelectionWindow : BaseForm
    {
        private readonly NamespaceRecord[] namespaces;
        private readonly ListBox lstNamespaces;
        private readonly Button btnOk;
        private readonly Button btnCancel;

        public NamespaceSelectionWindow(NamespaceRecord[] namespaces)
        {
            this.namespaces = namespaces;
            this.Text = Common.MessageBoxTitle + " - Select company";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ClientSize = new Size(320, 250);
            this.lstNamespaces = new ListBox { Name = "lstNamespaces", Location = new Point(12, 12), Size = new Size(296, 186) };
            // Items are added in the same order as the array, so a list index is also an index
            // into namespaces. SelectedNamespace depends on this.
            this.lstNamespaces.Items.AddRange(namespaces.Select(n => (object)n.ParentCompanyName).ToArray());
            if (namespaces.Length > 0)
            {
                // The first company is preselected so OK returns one without a click. With an
                // empty array nothing is selected, and SelectedNamespace is null.
                this.lstNamespaces.SelectedIndex = 0;
            }
            this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(140, 212), Size = new Size(80, 26) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(228, 212), Size = new Size(80, 26) };
            // Setting DialogResult on a modal form closes it, so a double click acts as OK.
            this.lstNamespaces.DoubleClick += delegate { this.DialogResult = DialogResult.OK; };
            this.Controls.Add(this.lstNamespaces);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
        }

        public NamespaceRecord SelectedNamespace
        {
            // Null while nothing is selected.
            get { return this.lstNamespaces.SelectedIndex < 0 ? null : this.namespaces[this.lstNamespaces.SelectedIndex]; }
            // The value must not be null. When no ParentCompany_ID matches, FindIndex gives -1,
            // which clears the selection.
            set { this.lstNamespaces.SelectedIndex = System.Array.FindIndex(this.namespaces, n => n.ParentCompany_ID == value.ParentCompany_ID); }
        }
    }
}
