using System;
using Microsoft.Office.Core;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        private void btnSendAndAdd_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
        }
    }
}
