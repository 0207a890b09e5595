using System;
using Microsoft.Office.Tools.Ribbon;
using cysaLin.Exceptions;
using cysaLin.Objects;
using cysaLin.SignatureService;

namespace cysaLin
{
    /// <summary>
    /// The SolvoMex tab of a compose window: the content inserted into the mail, and the
    /// signature banner.
    /// </summary>
    public partial class RibbonMailComposer
    {
        private bool filling;

        /// <summary>
        /// The composer of this ribbon's window.
        /// </summary>
        private MailComposer Composer
        {
            get
            {
                // Found by matching the composer's inspector to this ribbon's window; null when no
                // composer in the list has it.
                MailComposerConfigration configration = Config.MailComposerConfigrationList.Find(c => c.MailComposerObject != null && c.MailComposerObject.Inspector == this.Context);
                return configration == null ? null : configration.MailComposerObject;
            }
        }

        /// <summary>
        /// Offers the user's banners, the one in the mail chosen.
        /// </summary>
        internal void FillSignatures(UserSignature inUse)
        {
            SignatureManager manager = SignatureManager.Instance;
            // Guards SelectionChanged while the items are rebuilt, so filling never replaces the
            // banner in the mail.
            this.filling = true;
            this.ddlSignature.Items.Clear();
            // Either every banner of the user or just the current one; null entries are skipped.
            foreach (UserSignature signature in manager.IsUserHasMultiSignBanner ? manager.UserMultiSignBannerList.ToArray() : new UserSignature[] { manager.UserCurrentSignature })
            {
                if (signature == null)
                {
                    continue;
                }
                RibbonDropDownItem item = this.Factory.CreateRibbonDropDownItem();
                item.Label = signature.SignatureName;
                item.Tag = signature;
                this.ddlSignature.Items.Add(item);
                // Matched by SignatureId, so a different object for the same banner still counts
                // as in use.
                if (inUse != null && signature.SignatureId == inUse.SignatureId)
                {
                    this.ddlSignature.SelectedItem = item;
                }
            }
            this.filling = false;
        }

        private void ddlSignature_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (this.filling || this.ddlSignature.SelectedItem == null)
            {
                return;
            }
            try
            {
                this.Composer.ReplaceSignature((UserSignature)this.ddlSignature.SelectedItem.Tag);
            }
            catch (CanceledByUserException)
            {
            }
        }

        private void btnRemoveSignature_Click(object sender, RibbonControlEventArgs e)
        {
            this.Composer.RemoveSignature();
        }
    }
}
