using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using cysaLin.Salesforce;
using cysaLin.sforce;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// Shows AddEmailWindow for the first recipient and the mail's text. OK records the mail
        /// as a completed task against the chosen Who and What, then sends the mail the way the
        /// user's Send does, so the add-in's own send handling runs; Cancel sends nothing.
        /// </summary>
        private void btnSendAndAdd_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                string recipient = string.Empty;
                if (mailItem.Recipients.Count > 0)
                {
                    recipient = OutlookConnector.GetRecipientAddress(mailItem.Recipients[1]);
                }
                using (AddEmailWindow addEmailWindow = new AddEmailWindow(recipient, mailItem.Body))
                {
                    if (addEmailWindow.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    cysaLin.sforce.Task task = new cysaLin.sforce.Task();
                    task.WhoId = addEmailWindow.WhoID;
                    task.WhatId = addEmailWindow.WhatID;
                    task.Subject = "Email: " + mailItem.Subject;
                    task.Description = addEmailWindow.Message;
                    task.Status = "Completed";
                    task.ActivityDate = DateTime.Today;
                    SaveResult result = BindingManager.Instance.Binding.create(new sObject[] { task })[0];
                    if (!result.success)
                    {
                        Common.ShowError("The e-mail was not added to Salesforce:\n" + result.errors[0].message);
                        return;
                    }
                }
                ((Outlook._MailItem)mailItem).Send();
            }
            catch (Exception exc)
            {
                Common.ShowException(exc);
            }
        }
    }
}
