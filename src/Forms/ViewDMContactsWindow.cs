using System;
using System.Windows.Forms;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    public class ViewDMContactsWindow : BaseDialogForm
    {
        protected Button btnExportContact = new Button();
        protected Button btnImportContact = new Button();

        public ViewDMContactsWindow(bool viewMode)
        {
        }

        public ContactInfo[] SelectionSendEmail
        {
            get { throw new NotImplementedException(); }
        }

        public ContactInfo[] SelectionAddToAB
        {
            get { throw new NotImplementedException(); }
        }
    }
}
