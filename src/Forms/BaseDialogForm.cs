using System;
using System.Windows.Forms;

namespace cysaLin.Forms
{
    public delegate void DialogCloseEventHandler(object sender, DialogCloseEventArgs e);

    /// <summary>
    /// How a dialog was closed.
    /// </summary>
    public class DialogCloseEventArgs : EventArgs
    {
        public DialogCloseEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; private set; }
    }

    /// <summary>
    /// A window that tells who opened it, shown modal or not, how it was closed.
    /// </summary>
    public class BaseDialogForm : BaseForm
    {
        public event DialogCloseEventHandler DialogClose;

        /// <summary>
        /// Sets the result, raises DialogClose and closes the window.
        /// </summary>
        protected void CloseDialog(DialogResult result)
        {
            this.DialogResult = result;
            if (DialogClose != null)
            {
                DialogClose(this, new DialogCloseEventArgs(result));
            }
            this.Close();
        }
    }
}
