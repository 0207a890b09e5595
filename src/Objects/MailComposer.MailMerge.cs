using System;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        private void ShowSelectCampaignWindow(bool show) { throw new NotImplementedException(); }
        private string RealNewsLetterSessionResolver(int pcid, string html, int a, int b, string[] parameterList, int imgTrackId, bool c, bool d) { throw new NotImplementedException(); }
        private string GetMailMergeBody(string email, string html, System.Collections.Generic.List<string> contactIds) { throw new NotImplementedException(); }
        private string GetMailMergeBody(string email, string first, string last, string title, string addr1, string phone1, string company, int contactId, string html) { throw new NotImplementedException(); }
        private bool ValidateEmailForMailMerge(string email) { throw new NotImplementedException(); }
        private void ManageEmailCampaign() { throw new NotImplementedException(); }
    }
}
