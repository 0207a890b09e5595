using System;
using System.Collections.Generic;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Forms
{
    public class SelectSessionWindow : BaseDialogForm
    {
        public event EventHandler<SelectSessionsControlSelectedEventArgs> ResellerSessionSelected;

        public void SetDataTreeViewDataSource(List<SessionTransportForReseller> sessions)
        {
            throw new NotImplementedException();
        }
    }
}
