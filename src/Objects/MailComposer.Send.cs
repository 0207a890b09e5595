using System;

namespace cysaLin.Objects
{
    /// <summary>
    /// What happens when the user sends the mail of this window.
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// A mail merge sends a copy to each contact instead of the mail; a mail with sessions has
        /// its tracking saved before it goes.
        /// </summary>
        public void ItemSend(ref bool cancel)
        {
            this.isSendInvoked = true;
            if (this.IsMailmerge && this.campaignTemplatesselected != null)
            {
                cancel = true;
                this.IsSendMailMergeClicked = true;
                this.HandleMailMerge(this.mailItem);
                return;
            }
            if (this.addedTemplates.Count > 0)
            {
                this.parameters = this.SaveTrackingInfo();
            }
        }
    }
}
