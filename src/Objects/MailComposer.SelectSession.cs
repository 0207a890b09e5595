using System;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        private void FillSessionManualMenuSection() { throw new NotImplementedException(); }
        private void ShowSelectSessionWindowInternal() { throw new NotImplementedException(); }
        private void ShowSelectVendorSessionWindowInternal() { throw new NotImplementedException(); }
        private void ManageResellerSession(System.Collections.Generic.List<cysaLin.SessionsService.SessionTransportForReseller> sessions) { throw new NotImplementedException(); }
        private void ThreadStartAddVendorSession() { throw new NotImplementedException(); }
    }
}
