using System;
using Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
    /// <summary>
    /// What happens when the user sends the mail of this window.
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// A mail merge sends a copy to each contact instead of the mail. A mail with sessions
        /// offers its recipients the service does not know as contacts (those in Outlook's
        /// contacts are added with what Outlook knows), then has its tracking saved.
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
            if (this.addedTemplates.Count == 0)
            {
                return;
            }
            try
            {
                foreach (Recipient recipient in this.mailItem.Recipients)
                {
                    string email = OutlookConnector.GetRecipientAddress(recipient);
                    if (email != null && !ContactsManager.IsContactExists(email))
                    {
                        if (OutlookConnector.GetOutlookContact(email) != null)
                        {
                            this.AddUnknownContactsToDatabase(email);
                        }
                        else
                        {
                            this.AddContactToDatabase(email);
                        }
                    }
                }
                this.parameters = this.SaveTrackingInfo();
            }
            catch (cysaLin.Exceptions.CanceledByUserException)
            {
            }
            catch (System.Exception ex)
            {
                Common.ShowException(ex);
            }
        }
    }
}
