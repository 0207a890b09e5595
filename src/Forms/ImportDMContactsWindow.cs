using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Web;

namespace cysaLin.Forms
{
    public partial class ImportDMContactsWindow : ViewDMContactsWindow
    {
    }
}
