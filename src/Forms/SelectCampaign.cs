using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using cysaLin.CampaignTemplateService;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// Lists the user's e-mail campaigns with the contacts and contact lists each goes to. OK
    /// raises TemplateSelect with the chosen one and closes with OK; Cancel closes with Cancel.
    /// </summary>
    public class SelectCampaign : BaseDialogForm
    {
        public event EventHandler<ItemSelectedEventArgs<EmailCampaignSelected>> TemplateSelect;

        private readonly EmailCampaignManager campaigns;
        private readonly ListBox lstCampaigns;
        private readonly ListBox lstRecipients;
        private readonly Button btnOk;
        private readonly Button btnCancel;

        public SelectCampaign()
        {
            this.campaigns = new EmailCampaignManager();
            this.Text = Common.MessageBoxTitle + " - Mail Merge";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ClientSize = new Size(420, 330);
            this.lstCampaigns = new ListBox { Name = "lstCampaigns", Location = new Point(12, 12), Size = new Size(396, 134) };
            // The list keeps the order of CampaignTemptaeWithContactsList, which Selected indexes
            // by list position.
            this.lstCampaigns.Items.AddRange(this.campaigns.CampaignTemptaeWithContactsList.Select(c => (object)c.CampaignTemplateTitle).ToArray());
            Label lblRecipients = new Label { Text = "Goes to:", Location = new Point(12, 152), AutoSize = true };
            this.lstRecipients = new ListBox { Name = "lstRecipients", Location = new Point(12, 172), Size = new Size(396, 108) };
            // OK starts disabled. ShowRecipients enables it only while a campaign is selected.
            this.btnOk = new Button { Name = "btnOk", Text = "OK", Enabled = false, Location = new Point(240, 292), Size = new Size(80, 26) };
            // The buttons have no DialogResult. Closing goes through CloseDialog, so
            // TemplateSelect can fire before OK closes the window.
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(328, 292), Size = new Size(80, 26) };
            this.lstCampaigns.SelectedIndexChanged += delegate { this.ShowRecipients(); };
            this.btnOk.Click += delegate { this.ChooseCampaign(); };
            this.btnCancel.Click += delegate { this.CloseDialog(DialogResult.Cancel); };
            this.Controls.AddRange(new Control[] { this.lstCampaigns, lblRecipients, this.lstRecipients, this.btnOk, this.btnCancel });
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
        }

        private CampaignTemptaeWithContacts Selected
        {
            // Null while no campaign is selected.
            get { return this.lstCampaigns.SelectedIndex < 0 ? null : this.campaigns.CampaignTemptaeWithContactsList[this.lstCampaigns.SelectedIndex]; }
        }

        /// <summary>
        /// The chosen campaign's contacts, then its contact lists.
        /// </summary>
        private void ShowRecipients()
        {
            this.lstRecipients.Items.Clear();
            this.btnOk.Enabled = this.Selected != null;
            if (this.Selected != null)
            {
                EmailCampaignSelected selection = this.Selection(this.Selected);
                // Each contact shows as First_Name, a space, Last_Name, then Email in angle
                // brackets. The contact lists follow, each prefixed "List: ".
                this.lstRecipients.Items.AddRange(selection.SelectedMailMergeContact.Select(c => (object)(c.First_Name + " " + c.Last_Name + " <" + c.Email + ">")).ToArray());
                this.lstRecipients.Items.AddRange(selection.SelectedMailMergeGroupContact.Select(g => (object)("List: " + g.GroupName)).ToArray());
            }
        }

        private void ChooseCampaign()
        {
            // Re-checked because Enter reaches this through AcceptButton as well as through a
            // click.
            if (this.Selected == null)
            {
                return;
            }
            if (this.TemplateSelect != null)
            {
                // Handlers run while the dialog is still open. An exception from one skips the
                // close below.
                this.TemplateSelect(this, new ItemSelectedEventArgs<EmailCampaignSelected>(this.Selection(this.Selected)));
            }
            this.CloseDialog(DialogResult.OK);
        }

        /// <summary>
        /// The campaign with the contacts it goes to by themselves and the lists it goes to.
        /// </summary>
        private EmailCampaignSelected Selection(CampaignTemptaeWithContacts campaign)
        {
            // Every listed campaign must have an entry under its CampaignTemplateID.
            List<ContactList> entries = this.campaigns.ContactListDict[campaign.CampaignTemplateID];
            // A new selection is built on every call. Entries with GroupContactID 0 are contacts
            // on their own. The others are list members, collapsed to one list per GroupContactID
            // and named from its first entry. For example, group IDs 0, 0, 5, 5, 7 give two
            // contacts and two lists, 5 and 7.
            return new EmailCampaignSelected
            {
                CampaignId = campaign.CampaignTemplateID,
                SelectCampaignTemplatesDetail = campaign,
                SelectedMailMergeContact = entries.Where(c => c.GroupContactID == 0).Select(c => new MailMergeContact
                {
                    Contact_ID = c.Contact_ID, First_Name = c.First_Name, Last_Name = c.Last_Name, Title = c.Title,
                    Company = c.Company, Email = c.Email, Address = c.Address, Phone = c.Phone
                }).ToList(),
                SelectedMailMergeGroupContact = entries.Where(c => c.GroupContactID != 0).GroupBy(c => c.GroupContactID)
                    .Select(g => new MailMergeGroupContacts { GroupContactID = g.Key, GroupName = g.First().GroupName }).ToList()
            };
        }
    }
}
