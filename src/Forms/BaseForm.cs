using System.Windows.Forms;

namespace cysaLin.Forms
{
    /// <summary>
    /// The look every add-in window shares.
    /// </summary>
    public class BaseForm : DevExpress.XtraEditors.XtraForm
    {
        public BaseForm()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
        }
    }
}
