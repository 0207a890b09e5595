using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using cysaLin.Exceptions;
using cysaLin.Forms;
using cysaLin.SessionsService;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

namespace cysaLin.Objects
{
    /// <summary>
    /// The start of a compose window: its toolbar, its ribbon, and what it keeps until it closes.
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// The session types in the order of their numbers (session key "T=N" is type T).
        /// </summary>
        private static readonly string[] SessionTypeNames = new string[] { "Presentations", "Videos", "Documents" };

        /// <summary>
        /// Matches only double-quoted href attributes, in any letter case; single-quoted or
        /// unquoted links are left as they are.
        /// </summary>
        private static readonly Regex TemplateLink = new Regex("href=\"[^\"]*\"", RegexOptions.IgnoreCase);

        public MailComposer(Outlook.Inspector inspector, Guid composerGuid)
        {
            this.inspector = inspector;
            // A compose window whose item is not a mail fails here with an InvalidCastException.
            this.mailItem = (Outlook.MailItem)inspector.CurrentItem;
            this.ComposerGuid = composerGuid;
            // The static array itself is shared, not a copy: changing it changes every composer's
            // session types.
            this.sessionTypes = SessionTypeNames;
            this.isReseller = LoginManager.Instance.IsReseller;
            // Manual reseller and internal user are read only while connected, and are false
            // otherwise; reseller is read either way.
            this.isManualReseller = LoginManager.Instance.IsConnected && LoginManager.Instance.IsManualReseller;
            this.isInternalUser = LoginManager.Instance.IsConnected && LoginManager.Instance.IsInternalUser;
            this.addedTemplates = new TemplateCollection();
            this.addedMailmergeTemplateList = new List<MailMergeTemplateDetail>();
            this._sessionTransportList = new List<SessionTransportForReseller>();
            this._sessionVendorTransportList = new List<SessionTransport>();
            this.isDocumentFormat = true;
            this.HandleWaitWindowFlag = true;
            if (this.isReseller)
            {
                this.singleVendorSessionList = new SessionsList();
                foreach (System.Collections.DictionaryEntry session in SessionResellerManager.Instance.Sessions)
                {
                    // Only the text before the first '#' is kept as the label: "A#B" gives "A",
                    // and a value with no '#' stays whole.
                    this.singleVendorSessionList.Add(session.Key, ((string)session.Value).Split('#')[0]);
                }
            }

            ((Outlook.InspectorEvents_10_Event)this.inspector).Activate += new Outlook.InspectorEvents_10_ActivateEventHandler(this.Inspector_Activate);
            ((Outlook.InspectorEvents_10_Event)this.inspector).Close += new Outlook.InspectorEvents_10_CloseEventHandler(this.Inspector_Close);

            // The toolbar is built only after the ribbon's session drop-down is held.
            RibbonMailComposer ribbon = Globals.Ribbons[inspector].RibbonMailComposer;
            this.ddlSessionComposerRibbon = ribbon.ddlSession;
            this.CreateToolbar();
            this.RemoveSalesforceV1AddButton();
            this.RemoveSalesforceV2AddButton();
            if (LoginManager.Instance.IsConnected)
            {
                // Runs before FillSignatures, so the ribbon sees lastUsedSign as this call leaves
                // it.
                this.AddSignatureMarker();
                ribbon.FillSignatures(this.lastUsedSign);
            }
        }

        public Outlook.Inspector Inspector
        {
            get { return this.inspector; }
        }

        /// <summary>
        /// The "SolvoMex Toolbar" of this window, each control joined to its handler.
        /// </summary>
        private void CreateToolbar()
        {
            CommandBars commandBars = this.GetCommandBars();
            // A temporary bar, not a menu bar: Office drops it when Outlook closes.
            this.commandBar = commandBars.Add(ToolBarName, MsoBarPosition.msoBarTop, false, true);
            // Only the collection is released; the bar taken from it stays in use until the window
            // goes.
            Common.ReleaseReference(commandBars);

            // The other buttons take their caption as tag; the logo's tag carries this composer's
            // hash code so it differs per window.
            this.btnLogo = this.AddButton(btnLogoCaption, btnLogoPicture, btnLogoMask, "btnLogo" + this.GetHashCode());
            this.btnLogo.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnLogo_Click);
            this.btnExportContactsToDM = this.AddButton(btnExportContactsToDMCaption, btnExportContactsToDMPicture, btnExportContactsToDMMask, null);
            this.btnExportContactsToDM.BeginGroup = true;
            this.btnExportContactsToDM.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnExportToDM_Click);
            this.btnImportContactsFromDM = this.AddButton(btnImportContactsFromDMCaption, btnImportContactsFromDMPicture, btnImportContactsFromDMMask, null);
            this.btnImportContactsFromDM.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnImportFromDM_Click);
            this.btnViewMyDMContacts = this.AddButton(btnViewMyDMContactsCaption, btnViewMyDMContactsPicture, btnViewMyDMContactsMask, null);
            this.btnViewMyDMContacts.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnViewMyDMContacts_Click);

            this.sessionsComboBox = (CommandBarComboBox)this.commandBar.Controls.Add(MsoControlType.msoControlComboBox, Type.Missing, Type.Missing, Type.Missing, true);
            this.sessionsComboBox.BeginGroup = true;
            this.sessionsComboBox.Width = 250;
            this.sessionsComboBox.Tag = "sessionsComboBox";
            this.sessionsComboBox.Change += new _CommandBarComboBoxEvents_ChangeEventHandler(this.ComboBox_Change);
            this.btnAddSession = this.AddButton(btnAddSessionCaption, btnAddSessionPicture, btnAddSessionMask, null);
            this.btnAddSession.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnAddSession_Click);
            this.btnAddResellerSession = this.AddButton(btnResellerSessionAddText, null, null, null);
            this.btnAddResellerSession.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnAddResellerSession_Click);
            this.btnViewSession = this.AddButton(btnViewSessionCaption, btnViewSessionPicture, btnViewSessionMask, null);
            this.btnViewSession.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnViewSession_Click);

            this.removeSessionComboBox = (CommandBarComboBox)this.commandBar.Controls.Add(MsoControlType.msoControlComboBox, Type.Missing, Type.Missing, Type.Missing, true);
            this.removeSessionComboBox.Width = 250;
            this.removeSessionComboBox.Tag = "removeSessionComboBox";
            this.removeSessionComboBox.TooltipText = removeSessionComboText;
            this.removeSessionComboBox.Change += new _CommandBarComboBoxEvents_ChangeEventHandler(this.removeSessionComboBox_Change);
            // This combo has two Change handlers, run in the order they are added here.
            this.removeSessionComboBox.Change += new _CommandBarComboBoxEvents_ChangeEventHandler(this.ComboBox_Change);
            this.btnRemoveSession = this.AddButton(btnRemoveSessionCaption, btnRemoveSessionPicture, btnRemoveSessionMask, null);
            this.btnRemoveSession.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnRemoveSession_Click);

            this.btnSendAndAdd = this.AddButton(btnSendAndAddCaption, btnSendAndAddPicture, btnSendAndAddMask, null);
            this.btnSendAndAdd.BeginGroup = true;
            this.btnSendAndAdd.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnSendAndAdd_Click);
            this.btnTrackViewing = this.AddButton(btnTrackViewingCaption, btnTrackViewingPicture, btnTrackViewingMask, null);
            this.btnTrackViewing.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnTrackViewing_Click);
            this.btnMailMerge = this.AddButton(btnMailMergeCaption, btnMailMergePicture, btnMailMergeMask, null);
            this.btnMailMerge.Click += new _CommandBarButtonEvents_ClickEventHandler(this.mailMergeSelectTemplate_Click);
            this.btnHelp = this.AddButton(btnHelpCaption, btnHelpPicture, btnHelpMask, null);
            this.btnHelp.BeginGroup = true;
            this.btnHelp.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnHelp_Click);
            this.btnLogout = this.AddButton(btnLogoutCaption, null, null, null);
            this.btnLogout.Click += new _CommandBarButtonEvents_ClickEventHandler(this.btnLogout_Click);

            // The combos are filled before the bar shows, so the first state update sees their
            // items.
            this.FillSessionCombo();
            this.FillRemoveSessionCombo();
            this.FillRemoveSessionComboItems();
            if (this.isManualReseller)
            {
                this.FillSessionManualMenuSection();
            }
            this.commandBar.Visible = true;
            this.UpdateToolbarButtonsState();
        }

        /// <summary>
        /// A toolbar button with its caption and, when it has one, its picture from the Images
        /// folder.
        /// </summary>
        private CommandBarButton AddButton(string caption, string picture, string mask, string tag)
        {
            CommandBarButton button = (CommandBarButton)this.commandBar.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
            button.Caption = caption;
            // A null tag falls back to the caption.
            button.Tag = tag ?? caption;
            // No picture means a caption-only button, and no image is looked up.
            button.Style = picture == null ? MsoButtonStyle.msoButtonCaption : MsoButtonStyle.msoButtonIconAndCaption;
            if (picture != null)
            {
                try
                {
                    // A picture that cannot be set is only logged; the button is still returned.
                    this.SetButtonImageMSWord(((Word.Document)this.inspector.WordEditor).Application, caption, picture, mask);
                }
                catch (Exception ex)
                {
                    ApplicationLog.AddFlat(this, LogSource.Exception, "MailComposer.AddButton: no picture for " + caption + ": " + ex.Message);
                }
            }
            return button;
        }

        /// <summary>
        /// A choice in either combo decides which of Insert, Play and Remove can be used.
        /// </summary>
        private void ComboBox_Change(CommandBarComboBox Ctrl)
        {
            this.UpdateToolbarButtonsState();
        }

        /// <summary>
        /// Inserts the session chosen in the sessions combo.
        /// </summary>
        private void btnAddSession_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                // ListIndex is 1-based, with 0 when nothing is chosen: item 3 is comboValues[2].
                int selectedIndex = this.sessionsComboBox.ListIndex;
                // Entries with an empty value insert nothing.
                if (selectedIndex > 0 && (string)this.comboValues[selectedIndex - 1] != string.Empty)
                {
                    this.AddSession((string)this.comboValues[selectedIndex - 1]);
                    this.UpdateToolbarButtonsState();
                }
            }
            catch (Exception ex)
            {
                Common.ShowException(AddinResourceManager.GetString("msg_TemplateAddError"), ex);
            }
        }

        private void btnViewMyDMContacts_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                odmmenuexe = true;
                this.viewDMContactsWindow = new ViewDMContactsWindow(true);
                this.viewDMContactsWindow.DialogClose += new DialogCloseEventHandler(this.viewDMContactsWindow_DialogClose);
                this.viewDMContactsWindow.ShowDialog();
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        public PersistMessageStore GetPersistStore()
        {
            // Made on first use, then kept for the life of the composer.
            if (this.persistStore == null)
            {
                this.persistStore = new PersistMessageStore(this);
            }
            return this.persistStore;
        }

        /// <summary>
        /// Closes the wait window of the work that just ended, even when the window has not
        /// shown yet.
        /// </summary>
        private void HandleWaitWindow()
        {
            try
            {
                // A null or already disposed wait window is skipped; a failure while closing is
                // only logged.
                if (this.waitWindow != null && !this.waitWindow.IsDisposed)
                {
                    this.waitWindow.ForceCloseOK();
                }
            }
            catch (Exception e)
            {
                ApplicationLog.AddFlat(this, LogSource.Method, "MailComposer.HandleWaitWindow() with Error: " + e.Message);
            }
        }

        /// <summary>
        /// The window came to the front: its mail is the one being composed.
        /// </summary>
        private void Inspector_Activate()
        {
            // The most recently activated compose window decides the mail in Config.
            Config.ComposerMailItem = this.mailItem;
            this.EnsureToolbarVisibility();
            this.UpdateToolbarButtonsState();
        }

        private void Inspector_Close()
        {
            // Closing the window is the one place here that disposes the composer.
            this.Dispose();
        }

        /// <summary>
        /// The session's template from the service, its links pointing at the session's preview.
        /// Null when the template could not be had.
        /// </summary>
        private string PreviewTemplateResolverSingleSession(string sessionId, bool first, bool preview)
        {
            string template;
            // Manual reseller is tested before reseller, so a user flagged as both gets the manual
            // template.
            if (this.isManualReseller)
            {
                template = SessionsManualManager.Instance.GetSessionTemplateHTML(this, sessionId);
            }
            else if (this.isReseller)
            {
                template = SessionResellerManager.Instance.GetSessionTemplateHTML(this, sessionId);
            }
            else
            {
                template = SessionsManager.Instance.GetSessionTemplateHTML(this, sessionId);
            }
            if (template == null)
            {
                return null;
            }
            // Every link becomes the session's preview URI: href="a" and href="b" both point
            // there.
            return TemplateLink.Replace(template, "href=\"" + this.BuildPreviewURI(sessionId) + "\"");
        }

        /// <summary>
        /// Ends the session and forgets the saved one and the stored credentials.
        /// </summary>
        private void logout()
        {
            // The logout call needs a connection; the result and the registry data are cleared
            // either way.
            if (LoginManager.Instance.IsConnected)
            {
                LoginManager.Instance.Logout();
            }
            LoginManager.LogoutResult();
            LoginManager.DeleteLoginDataToRegistry();
        }

        /// <summary>
        /// The window is gone: the toolbar's pollers stop and the composer leaves the
        /// configuration list and the queue.
        /// </summary>
        public void Dispose()
        {
            // Safe to call more than once; only the first call unhooks and removes.
            if (this.isDisposed)
            {
                return;
            }
            // Set before anything else, so a call made again while this one runs returns at once.
            this.isDisposed = true;
            ((Outlook.InspectorEvents_10_Event)this.inspector).Activate -= new Outlook.InspectorEvents_10_ActivateEventHandler(this.Inspector_Activate);
            ((Outlook.InspectorEvents_10_Event)this.inspector).Close -= new Outlook.InspectorEvents_10_CloseEventHandler(this.Inspector_Close);
            // Removes every entry with this guid, not just the first.
            Config.MailComposerConfigrationList.RemoveAll(c => c.MailComposerGuid == this.ComposerGuid);
            // A Queue cannot remove from its middle, so a new one is built without this guid,
            // keeping the others' order.
            Config.QueueMailComposerIds = new Queue<Guid>(Config.QueueMailComposerIds.ToArray().Where(g => g != this.ComposerGuid));
            // Raised last, after the composer has left both lists.
            if (this.Close != null)
            {
                this.Close(this, EventArgs.Empty);
            }
        }
    }
}
