using System;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        public Outlook.Inspector Inspector { get { return inspector; } }
        public PersistMessageStore GetPersistStore() { throw new NotImplementedException(); }
        private void HandleWaitWindow() { throw new NotImplementedException(); }
        private void Inspector_Activate() { throw new NotImplementedException(); }
        private string PreviewTemplateResolverSingleSession(string sessionId, bool first, bool preview) { throw new NotImplementedException(); }
        private void logout() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
