using System;
using System.Collections.Generic;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Forms
{
    public class SelectVendorSessionWindow : BaseDialogForm
    {
        public event EventHandler<SelectVendorSessionControlSelectedEventArgs> SessionSelected;

        public void SetDataTreeViewDataSource(List<SessionTransport> sessions)
        {
            throw new NotImplementedException();
        }
    }
}
