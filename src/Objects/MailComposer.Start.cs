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
        private void FillSessionManualMenuSection() { throw new NotImplementedException(); }
        private void ShowSelectCampaignWindow(bool show) { throw new NotImplementedException(); }
        private string PreviewTemplateResolverSingleSession(string sessionId, bool first, bool preview) { throw new NotImplementedException(); }
        private string RealNewsLetterSessionResolver(int pcid, string html, int a, int b, string[] parameterList, int imgTrackId, bool c, bool d) { throw new NotImplementedException(); }
        private string GetMailMergeBody(string email, string html, System.Collections.Generic.List<string> contactIds) { throw new NotImplementedException(); }
        private string GetMailMergeBody(string email, string first, string last, string title, string addr1, string phone1, string company, int contactId, string html) { throw new NotImplementedException(); }
        private bool ValidateEmailForMailMerge(string email) { throw new NotImplementedException(); }
        private void ShowSelectSessionWindowInternal() { throw new NotImplementedException(); }
        private void ShowSelectVendorSessionWindowInternal() { throw new NotImplementedException(); }
        private void ManageResellerSession(System.Collections.Generic.List<cysaLin.SessionsService.SessionTransportForReseller> sessions) { throw new NotImplementedException(); }
        private void ManageEmailCampaign() { throw new NotImplementedException(); }
        private void ThreadStartAddVendorSession() { throw new NotImplementedException(); }
        private void logout() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
