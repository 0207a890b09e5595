/*
 * Handles the mail composer's command-bar buttons and the dialogs they open: contact import and
 * export, session preview and removal, tracking, help, logout, reseller or vendor session choice,
 * and campaign choice for mail merge. Removing a session keeps four things in step: the
 * addedTemplates collection, this composer's MailComposerConfigration entry (matched by
 * ComposerGuid), the session transport list for the current login type, and the HTML body, which
 * is rebuilt with HtmlParser and written to the persist store and the inspector. Selection events
 * store the chosen lists in fields, and the matching DialogClose handlers act on those fields.
 * Long work runs on a background thread while a modal WaitWindow blocks the calling thread, and a
 * Cancel result from it becomes CanceledByUserException.
 */
using System;
using System.Text;
using DMMail = cysaLin.Mail;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using cysaLin.Exceptions;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Web.Services.Protocols;
using cysaLin.Enumerations;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;
using cysaLin.Classes;
using cysaLin.Forms;
using cysaLin.MassMailService;
using cysaLin.Mail;
using cysaLin.Manager;
using cysaLin.MemberService;
using cysaLin.Properties;
using cysaLin.Service;
using cysaLin.Utilities;
using cysaLin.Utilities.Source;
using cysaLin.Utilities.Source.Logging.DefaultTools;
using cysaLin.Objects;
using cysaLin.DSDWebService;
using cysaLin.DSDWebService.DMService;
using cysaLin.Utilities.Source.Logging;
using AppCommon = cysaLin.Objects;
using Process = System.Diagnostics.Process;
using Exception = System.Exception;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;
using Config = cysaLin.Objects.Config;
using cysaLin.SessionsService;
using Templates = cysaLin.TemplateService;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {

        #region Menu buttons selection methods

        /// <summary>
        /// Import contact to dmcampaign (DMContact)
        /// </summary>
        /// <param name="Ctrl"></param>
        /// <param name="CancelDefault"></param>
        private void btnImportFromDM_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            //Run the import wizard
            importContactToDM();
        }

        /// <summary>
        /// Import contact to dmcampaign (DMContact)
        /// </summary>
        public void importContactToDM()
        {
            // A CanceledByUserException from the import window is swallowed so that cancelling
            // shows nothing; any other exception is shown to the user.
            try
            {
                // The flag is set before the window opens, so it stays set even when the window
                // throws or is cancelled.
                odmmenuexe = true;
                ContactsManager.ShowImportDMContactsWindow();
                // Only a manual reseller gets the manual session menu section refilled, and the
                // fill runs twice in a row, as in the other menu actions here.
                if (LoginManager.Instance.IsManualReseller == true)
                {
                    this.FillSessionManualMenuSection();
                    this.FillSessionManualMenuSection();
                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Export dmcampaign contacts to outlook contact
        /// </summary>
        /// <param name="Ctrl"></param>
        private void btnExportToDM_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Shares its body with the public exportContactsToDM so the same action can be started
            // without a command-bar event.
            exportContactsToDM();
        }

        /// <summary>
        /// Export dmcampaign contacts to outlook contact
        /// </summary>
        public void exportContactsToDM()
        {
            // Same shape as importContactToDM: cancelling is silent, other errors are shown, and a
            // manual reseller's menu section is refilled afterwards.
            try
            {
                odmmenuexe = true;
                // The export window runs to completion before the menu section below is refilled.
                ContactsManager.ShowExportContactsWindow();
                if (LoginManager.Instance.IsManualReseller == true)
                {
                    this.FillSessionManualMenuSection();
                    this.FillSessionManualMenuSection();
                }
            }
            catch (CanceledByUserException)
            {

            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// View session
        /// </summary>
        /// <param name="Ctrl">CommandBarControl</param>
        /// <param name="CancelDefault">bool</param>
        private void btnViewSession_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Delegates to playSession, which reads the combo box's current selection itself
            // rather than using Ctrl.
            playSession();
        }

        /// <summary>
        /// View session
        /// </summary>
        public void playSession()
        {
            // Does nothing visible unless the remove-session combo box exists, is visible and has
            // an item chosen, but a manual reseller's menu section is refilled in every case.
            try
            {
                odmmenuexe = true;
                if (removeSessionComboBox != null)
                {
                    if (removeSessionComboBox.Visible)
                    {
                        // CommandBarComboBox.ListIndex is 1-based and 0 means nothing selected,
                        // while removeSessionComboValues is 0-based, hence selValue - 1; for
                        // example ListIndex 3 reads removeSessionComboValues[2].
                        int selValue = removeSessionComboBox.ListIndex;
                        if (selValue > 0)
                        {
                            // The stored value is the session key; an empty string means there is
                            // nothing to preview.
                            string givenValue = (string)removeSessionComboValues[selValue - 1];
                            if (givenValue != string.Empty)
                            {
                                string previewUri = BuildPreviewURI(givenValue);
                                // If opening the URI fails it is tried once more; a second failure
                                // goes to the outer catch and is shown to the user.
                                try
                                {
                                    Common.OpenURI(previewUri);
                                }
                                catch (Exception)
                                {
                                    Common.OpenURI(previewUri);
                                }
                            }
                        }
                    }
                }
                // The refill runs even when no preview was opened.
                if (LoginManager.Instance.IsManualReseller)
                {
                    this.FillSessionManualMenuSection();
                    this.FillSessionManualMenuSection();
                }
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }

        }

        /// <summary>
        /// Change combo box
        /// </summary>
        /// <param name="Ctrl">CommandBarComboBox</param>
        private void removeSessionComboBox_Change(CommandBarComboBox Ctrl)
        {
            // The selection is not acted on here; playSession and removeSessionFromDdl read
            // ListIndex when their buttons are pressed.
            try
            {
                odmmenuexe = true;

            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Track view
        /// </summary>
        /// <param name="Ctrl"></param>
        private void btnTrackViewing_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Errors from the tracking window are shown, but the menu refill below still runs
            // because it sits outside the try.
            try
            {
                odmmenuexe = true;
                TrackingManager.ShowTrackingWindow();
            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
            // Unlike the other handlers, this refill also needs UIHelper.IsFileMenuCall to be
            // true.
            if (LoginManager.Instance.IsManualReseller && UIHelper.IsFileMenuCall)
            {
                this.FillSessionManualMenuSection();
                this.FillSessionManualMenuSection();
            }
        }

        /// <summary>
        /// Remove session
        /// </summary>
        /// <param name="Ctrl">CommandBarControl</param>
        /// <param name="CancelDefault">bool</param> 
        private void btnRemoveSession_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Delegates to removeSessionFromDdl, which reads the combo box's selection itself.
            removeSessionFromDdl();
        }

        /// <summary>
        /// Remove session
        /// </summary>
        public void removeSessionFromDdl()
        {
            // Removes the session chosen in the combo box from every place that tracks it, then
            // rewrites the mail body without its template and refills the combo box.
            try
            {
                // Proceeds only when the combo box has child items; the manual-reseller refill
                // below sits inside this check.
                if (removeSessionComboBox.accChildCount > 0)
                {
                    if (removeSessionComboBox != null)
                    {
                        odmmenuexe = true;
                        int selValue = removeSessionComboBox.ListIndex;
                        // Requires selValue > 1 because item 1 is the default entry the box is
                        // reset to below, so only later items name a session; for example
                        // ListIndex 4 removes removeSessionComboValues[3].
                        if (selValue > 1)
                        {
                            string sessionID = (string)removeSessionComboValues[selValue - 1];
                            if (sessionID != string.Empty)
                            {
                                removeSessionComboBox.ListIndex = 1;//defualt Removesession Text
                                // addedTemplates is keyed by the same session key held in
                                // removeSessionComboValues.
                                Template removedTemplate = addedTemplates.GetByKey(sessionID);
                                addedTemplates.Remove(removedTemplate);
                                // This composer's saved configuration is found by ComposerGuid,
                                // and the template is removed from its inserted list only if
                                // present, so a missing entry is skipped.
                                if (Config.MailComposerConfigrationList.Count > 0)
                                {
                                    MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                                    if (mailComposerConfigration != null)
                                    {
                                        if (mailComposerConfigration.InsertedTemplatesList.Contains(removedTemplate))
                                        {
                                            mailComposerConfigration.InsertedTemplatesList.Remove(removedTemplate);
                                        }
                                    }
                                }

                                // List.Remove drops the first entry equal to sessionID; RemoveItem
                                // then uses the combo box's own 1-based index, captured before
                                // ListIndex was reset.
                                removeSessionComboValues.Remove(sessionID);
                                removeSessionComboBox.RemoveItem(selValue);
                                // The store and parser are taken before the transport lists
                                // change, but nothing is written until the template has been
                                // removed from the HTML.
                                PersistMessageStore persistStore = this.GetPersistStore();
                                // The parser starts from the current HTMLBody of the mail item, so
                                // edits already made in the inspector are kept.
                                HtmlParser parser = new HtmlParser(this.mailItem.HTMLBody);
                                if (LoginManager.Instance.IsReseller)
                                {
                                    // A reseller's key is the session id with "#" and its
                                    // vendor's id, as the select window gives it; vendor ids below
                                    // are the session id alone.
                                    if (_sessionTransportList.Exists(e1 => (Convert.ToString(e1.Session_ID) + "#" + e1.VendorPCID).Equals(Convert.ToString(sessionID))))
                                    {
                                        // RemoveAll drops every reseller entry whose combined key
                                        // matches, so duplicates go together.
                                        _sessionTransportList.RemoveAll(e1 => (Convert.ToString(e1.Session_ID) + "#" + e1.VendorPCID).Equals(Convert.ToString(sessionID)));
                                    }
                                }
                                else
                                {
                                    // A vendor login keys its transport entries by Session_ID
                                    // alone, compared as strings.
                                    if (_sessionVendorTransportList.Exists(e1 => Convert.ToString(e1.Session_ID).Equals(Convert.ToString(sessionID))))
                                    {
                                        _sessionVendorTransportList.RemoveAll(e1 => Convert.ToString(e1.Session_ID).Equals(Convert.ToString(sessionID)));
                                    }
                                }
                                // RemoveTemplate locates the template by its integer marker; on
                                // failure an error naming the template's title is shown and
                                // neither the store nor the inspector is written.
                                if (!parser.RemoveTemplate(removedTemplate.TemplateMarker))
                                {
                                    Common.ShowError(string.Format(AddinResourceManager.GetString("msgfrmt_RemoveTemplateFailed"), removedTemplate.Title));
                                }
                                else
                                {
                                    // Each remaining template's preview HTML is written back at
                                    // its own marker, so the body shows current previews for every
                                    // template still added.
                                    foreach (Template tmpTemplate in addedTemplates)
                                    {
                                        parser.ReplaceTemplate(tmpTemplate.TemplateMarker, tmpTemplate.PreviewHTML);
                                    }
                                    // The rebuilt source goes to the persist store first and then
                                    // to the inspector, and the combo box is refilled from the
                                    // updated lists.
                                    string tmpHtml = parser.GetSource();
                                    persistStore.SetContent(tmpHtml);
                                    WriteinInspector(tmpHtml);
                                    FillRemoveSessionComboItems();
                                }
                            }
                        }
                    }
                    // The refill runs whether or not a session was removed, as long as the combo
                    // box had items.
                    if (LoginManager.Instance.IsManualReseller)
                    {
                        this.FillSessionManualMenuSection();
                        this.FillSessionManualMenuSection();
                    }
                }
            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// For deleting session through drag & drop and Delete
        /// </summary>
        /// <param name="indexValue"></param>
        public void RemoveSessionFromMailBody(int indexValue)
        {
            // Same removal as removeSessionFromDdl, but driven by an index from a drag-and-drop or
            // Delete action, leaving the combo box items and the fill call out.
            try
            {
                // indexValue follows the combo box's 1-based numbering, and index 1 is the default
                // entry, so values of 1 or less do nothing; for example indexValue 2 removes
                // removeSessionComboValues[1].
                if (indexValue > 1)
                {
                    string sessionID = (string)removeSessionComboValues[indexValue - 1];
                    if (sessionID != string.Empty)
                    {
                        Template removedTemplate = addedTemplates.GetByKey(sessionID);
                        addedTemplates.Remove(removedTemplate);

                        if (Config.MailComposerConfigrationList.Count > 0)
                        {
                            MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                            if (mailComposerConfigration != null)
                            {
                                if (mailComposerConfigration.InsertedTemplatesList.Contains(removedTemplate))
                                {
                                    mailComposerConfigration.InsertedTemplatesList.Remove(removedTemplate);
                                    // When the last inserted template goes, both the saved
                                    // configuration's flag and this composer's
                                    // _isTemplateInComposer are cleared, and HtmlParser's shared
                                    // unique template marker is set back to its default.
                                    if (mailComposerConfigration.InsertedTemplatesList.Count <= 0)
                                    {
                                        mailComposerConfigration.IsTemplateInComposer = false;
                                        _isTemplateInComposer = false;
                                        HtmlParser.SetUniqueTemplateMarkerToDefault();
                                    }
                                }
                            }
                        }

                        // Only the key list is changed here; the combo box items are left as they
                        // are.
                        removeSessionComboValues.Remove(sessionID);

                        // The parser reads the mail item's current HTMLBody, as in
                        // removeSessionFromDdl.
                        PersistMessageStore persistStore = this.GetPersistStore();
                        HtmlParser parser = new HtmlParser(this.mailItem.HTMLBody);

                        // Reseller keys combine Session_ID and VendorPCID with "#"; vendor keys
                        // are the Session_ID alone.
                        if (LoginManager.Instance.IsReseller)
                        {
                            if (_sessionTransportList.Exists(e1 => (Convert.ToString(e1.Session_ID) + "#" + e1.VendorPCID).Equals(Convert.ToString(sessionID))))
                            {
                                _sessionTransportList.RemoveAll(e1 => (Convert.ToString(e1.Session_ID) + "#" + e1.VendorPCID).Equals(Convert.ToString(sessionID)));
                            }
                        }
                        else
                        {
                            if (_sessionVendorTransportList.Exists(e1 => Convert.ToString(e1.Session_ID).Equals(Convert.ToString(sessionID))))
                            {
                                _sessionVendorTransportList.RemoveAll(e1 => Convert.ToString(e1.Session_ID).Equals(Convert.ToString(sessionID)));
                            }
                        }

                        // On failure the error names the template's title and the body is left as
                        // it was.
                        if (!parser.RemoveTemplate(removedTemplate.TemplateMarker))
                        {
                            Common.ShowError(string.Format(AddinResourceManager.GetString("msgfrmt_RemoveTemplateFailed"), removedTemplate.Title));
                        }
                        else
                        {
                            // Remaining templates are re-rendered at their markers before the
                            // source is taken.
                            foreach (Template tmpTemplate in addedTemplates)
                            {
                                parser.ReplaceTemplate(tmpTemplate.TemplateMarker, tmpTemplate.PreviewHTML);
                            }
                            // Written to the persist store and then to the inspector so both hold
                            // the same HTML.
                            string tmpHtml = parser.GetSource();
                            persistStore.SetContent(tmpHtml);
                            WriteinInspector(tmpHtml);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Help - Web page from Help and Support
        /// </summary>
        /// <param name="Ctrl"></param>
        private void btnHelp_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Opens the fixed help page in the default handler; any failure is shown to the user.
            try
            {
                odmmenuexe = true;
                Common.OpenURI("https://www.vendor.example/it/#/index/contactUs");
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Change mailmerge campaign template 
        /// </summary>
        /// <param name="Ctrl">CommandBarComboBox</param>
        private void mailMergeComboBox_Change(CommandBarComboBox Ctrl)
        {
            // Only records that a menu action ran; the chosen campaign template is not read here.
            try
            {
                odmmenuexe = true;

            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Set html
        /// </summary>
        /// <param name="html"></param>
        public void SetHtml(string html)
        {
            // Inserts the newsletter body as a template, registers it under Session_ID "0" and
            // writes the resulting HTML to the persist store and the inspector.
            PersistMessageStore persistStore = this.GetPersistStore();
            // The parser starts from the persist store's content, not from the mail item's
            // HTMLBody as the removal methods do.
            HtmlParser parser = new HtmlParser(persistStore.GetContent(true));
            html = NewsLetterManager.getNewsLetterInMailBody();
            // An empty newsletter body is replaced by a one-cell empty table, so a template with a
            // marker is still inserted.
            if (string.IsNullOrEmpty(html))
            {
                html = "<Table ><tr> <td></Td></tr></Table>";
            }
            // InsertTemplate returns the integer marker that later lets RemoveTemplate and
            // ReplaceTemplate find this block.
            int marker = parser.InsertTemplate(html, false, false, false);
            Template temp = new Template();
            // Session "0" is the key that addedTemplates.GetByKey would match for this inserted
            // block.
            temp.Session_ID = "0";
            temp.TemplateMarker = marker;
            temp.PreviewHTML = html;
            addedTemplates.Add(temp);
            if (Config.MailComposerConfigrationList.Count > 0)
            {
                MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                if (mailComposerConfigration != null)
                {
                    // The Contains check keeps the configuration from listing the same template
                    // object twice.
                    if (!mailComposerConfigration.InsertedTemplatesList.Contains(temp))
                    {
                        mailComposerConfigration.InsertedTemplatesList.Add(temp);
                    }
                }
            }
            // The store is written before the inspector, the same order the removal methods use.
            string tmpHtml = parser.GetSource();
            persistStore.SetContent(tmpHtml);
            WriteinInspector(tmpHtml);
        }

        /// <summary>
        /// Logout session
        /// </summary>
        /// <param name="Ctrl">CommandBarControl</param>
        /// <param name="CancelDefault">bool</param>
        private void btnLogout_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // All work is in logout; this handler only forwards the click.
            logout();
        }

        /// <summary>
        /// View dmcampaign contact window dialog closed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void viewDMContactsWindow_DialogClose(object sender, DialogCloseEventArgs e)
        {
            // Reads the two selections from the contacts window, lets the user confirm them in a
            // verification window, then adds address-book contacts to Outlook and the rest as
            // recipients.
            try
            {
                // Any result other than OK only clears the window field in the else branch.
                if (e.DialogResult == DialogResult.OK)
                {
                    // Both selections are read before the field is cleared, since the field is the
                    // only reference used to reach the window.
                    ContactInfo[] selectedContacts = viewDMContactsWindow.SelectionSendEmail;
                    ContactInfo[] selectedAddressBookContacts = viewDMContactsWindow.SelectionAddToAB;
                    viewDMContactsWindow = null;
                    // The verification window opens only when at least one of the two lists has
                    // contacts.
                    if (selectedContacts.Length > 0 || selectedAddressBookContacts.Length > 0)
                    {
                        ViewContactsVerificationWindow viewVerificationWindow = new ViewContactsVerificationWindow(selectedContacts, selectedAddressBookContacts);
                        // The verification window returns its own selections, which replace the
                        // ones read from the contacts window.
                        if (viewVerificationWindow.ShowDialog() == DialogResult.OK)
                        {
                            selectedContacts = viewVerificationWindow.SelectionSendEmail;
                            selectedAddressBookContacts = viewVerificationWindow.SelectionAddToAB;
                            //Synchronize selected addressbook contacts with Outlook
                            if (selectedAddressBookContacts.Length > 0)
                            {
                                // tmpCount stays 0 when the import is cancelled, so the message
                                // then reports 0 contacts added.
                                int tmpCount = 0;

                                try
                                {
                                    // A cancel inside the import is caught just below and does not
                                    // stop the recipients step.
                                    OutlookSynchronize.Instance.ImportContactsToAddressBook(selectedAddressBookContacts);

                                    // The count is the number of contacts passed in, taken only
                                    // after the import returns without throwing.
                                    tmpCount = selectedAddressBookContacts.Count();

                                }
                                catch (CanceledByUserException)
                                {
                                }

                                //Notify user of success
                                Common.ShowInformation(tmpCount.ToString() + " contact(s) added to your Address Book.");
                            }
                            //Add selected contacts to Outlook
                            if (selectedContacts.Length > 0)
                            {
                                // Recipients are added after the address-book import, and only
                                // when the verified send list is not empty.
                                AddRecipients(selectedContacts);

                            }
                        }
                    }
                }
                else
                {
                    // Clearing the field on a non-OK result lets the next view open a new window.
                    viewDMContactsWindow = null;
                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        #endregion

        #region Session Events


        /// <summary>
        /// Add template through session list
        /// </summary>
        /// <param name="Ctrl">CommandBarButton</param>
        /// <param name="CancelDefault">bool</param>
        private void btnAddResellerSession_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // Chooses by login type: a manual reseller only gets its menu section refilled, a
            // reseller gets the reseller session window and any other login gets the vendor
            // session window.
            try
            {
                odmmenuexe = true;
                if (LoginManager.Instance.IsManualReseller)
                {
                    int count = VendorsManualManager.Instance.Vendors.Count;
                    count = SessionsManualManager.Instance.Sessions.Count;
                    this.FillSessionManualMenuSection();
                    this.FillSessionManualMenuSection();
                }
                else if (LoginManager.Instance.IsReseller == true)
                {

                    int count = VendorsManager.Instance.VendorTransportResellerList.Count;
                    count = SessionsManager.Instance.Sessions.Count;
                    // The first call creates the window through ShowSelectSessionWindowInternal
                    // and sets the flag; later calls reuse the existing window.
                    if (!isSeesionWindowCreated && selectSessionWindow == null)
                    {
                        this.ShowSelectSessionWindowInternal();
                        isSeesionWindowCreated = true;
                    }
                    else
                    {
                        try
                        {
                            if (selectSessionWindow != null)
                            {
                                // A fixed pause before reusing the window: 3 s if the window
                                // exists, 8 s if it does not. Note that with no window, Invoke
                                // below throws, and the catch shows the error.
                                Thread.Sleep(3000);
                            }
                            else
                            {
                                Thread.Sleep(8000);
                            }

                            // An empty remembered list is seeded from Config.SelectedListItem
                            // without touching _sessionTransportList; a non-empty one replaces
                            // _sessionTransportList, so the tree shows the last selection.
                            if (_sessionTransportPreList == null || _sessionTransportPreList.Count == 0)
                            {
                                _sessionTransportPreList = Config.SelectedListItem;
                            }
                            else if (_sessionTransportPreList.Count > 0)
                            {
                                _sessionTransportList = _sessionTransportPreList;
                            }
                            // When the call comes from a thread other than the window's, Invoke
                            // runs SetDataTreeViewDataSource on the window's thread and waits for
                            // it.
                            if (selectSessionWindow.InvokeRequired)
                            {
                                selectSessionWindow.Invoke(new Action<List<SessionTransportForReseller>>(selectSessionWindow.SetDataTreeViewDataSource), _sessionTransportList);
                            }
                            else
                            {
                                selectSessionWindow.SetDataTreeViewDataSource(_sessionTransportList);
                            }
                            // The window is brought forward and then shown modally, so this
                            // handler blocks until it closes.
                            selectSessionWindow.Activate();
                            selectSessionWindow.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            // Errors while reusing the window are shown here and do not reach the
                            // outer catch.
                            Common.ShowException(ex);
                        }
                    }
                }
                else
                {

                    // Vendor branch: same pattern as the reseller branch, using the vendor window,
                    // its flag and the SessionTransport lists.
                    int count = SessionsManager.Instance.Sessions.Count;
                    // The window is created only when both the flag is clear and no window is
                    // held.
                    if (!isVendorSeesionWindowCreated && selectVendorSessionWindow == null)
                    {
                        this.ShowSelectVendorSessionWindowInternal();
                        isVendorSeesionWindowCreated = true;
                    }
                    else
                    {
                        try
                        {
                            // Same pauses as the reseller branch: 3 s when a window exists, 8 s
                            // when it does not.
                            if (selectVendorSessionWindow != null)
                            {
                                Thread.Sleep(3000);
                            }
                            else
                            {
                                Thread.Sleep(8000);
                            }
                            // Seeds from Config.SelectedVendorSessionListItem when empty,
                            // otherwise restores the last vendor selection into
                            // _sessionVendorTransportList.
                            if (_sessionVendorTransportPreList == null || _sessionVendorTransportPreList.Count == 0)
                            {
                                _sessionVendorTransportPreList = Config.SelectedVendorSessionListItem;
                            }
                            else if (_sessionVendorTransportPreList.Count > 0)
                            {
                                _sessionVendorTransportList = _sessionVendorTransportPreList;
                            }
                            // Invoke marshals the data-source call to the window's thread when
                            // needed.
                            if (selectVendorSessionWindow.InvokeRequired)
                            {
                                selectVendorSessionWindow.Invoke(new Action<List<SessionTransport>>(selectVendorSessionWindow.SetDataTreeViewDataSource), _sessionVendorTransportList);
                            }
                            else
                            {
                                selectVendorSessionWindow.SetDataTreeViewDataSource(_sessionVendorTransportList);
                            }
                            // Shown modally, so this handler waits until the vendor window closes.
                            selectVendorSessionWindow.Activate();
                            selectVendorSessionWindow.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            Common.ShowException(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Stores the vendor sessions chosen in the window, remembers a non-empty choice for the
        /// next opening, then closes and disposes the window.
        /// </summary>
        private void SelectVendorSessionWindow_SessionSelected(object sender, SelectVendorSessionControlSelectedEventArgs e)
        {
            try
            {
                odmmenuexe = true;
                // The backup holds the previous list object itself, not a copy, or a new empty
                // list when there was none.
                backupSessionVendorTransportList = new List<SessionTransport>();
                if (_sessionVendorTransportList != null)
                {
                    backupSessionVendorTransportList = _sessionVendorTransportList;
                }
                // The event's list replaces the current one even when it is null or empty.
                _sessionVendorTransportList = e.SessionItemList;

                // Only a non-empty choice is kept in the remembered list and in this composer's
                // saved configuration, so an empty choice leaves the previous remembered list in
                // place.
                if (_sessionVendorTransportList != null && _sessionVendorTransportList.Count > 0)
                {
                    _sessionVendorTransportPreList = _sessionVendorTransportList;
                    if (Config.MailComposerConfigrationList.Count > 0)
                    {
                        MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                        if (mailComposerConfigration != null)
                        {
                            mailComposerConfigration.SelectedVendorSessionListItem = _sessionVendorTransportList;
                        }
                    }
                }

                // Closing runs on the window's own thread, through Invoke when called from
                // elsewhere, and the flag is cleared so the next click creates a new window.
                if (selectVendorSessionWindow != null)// ending process
                {
                    if (selectVendorSessionWindow.InvokeRequired)
                    {
                        selectVendorSessionWindow.Invoke(new MethodInvoker(delegate
                        {
                            selectVendorSessionWindow.Close();
                            selectVendorSessionWindow.Dispose();
                            selectVendorSessionWindow = null;
                            AppCommon.Common.ReleaseReference(selectVendorSessionWindow);
                            isVendorSeesionWindowCreated = false;
                        }));
                    }
                    else
                    {
                        selectVendorSessionWindow.Close();
                        selectVendorSessionWindow.Dispose();
                        selectVendorSessionWindow = null;
                        AppCommon.Common.ReleaseReference(selectVendorSessionWindow);
                        isVendorSeesionWindowCreated = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On OK, inserts the sessions stored by SelectVendorSessionWindow_SessionSelected into the
        /// mail body.
        /// </summary>
        private void SelectVendorSessionWindow_DialogClose(object sender, DialogCloseEventArgs e)
        {
            try
            {
                // isVendorSeesionWindowCreated is cleared only after ManageVendorSession returns;
                // a cancel in its wait window throws first and skips that line.
                if (e.DialogResult == DialogResult.OK)
                {
                    // A CanceledByUserException thrown by ManageVendorSession ends up in the catch
                    // below and is ignored.
                    ManageVendorSession(_sessionVendorTransportList);
                    isVendorSeesionWindowCreated = false;
                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ResellerSessionSelected event  for Tree View
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectSessionWindow_ResellerSessionSelected(object sender, SelectSessionsControlSelectedEventArgs e)
        {
            // Reseller counterpart of SelectVendorSessionWindow_SessionSelected: stores the chosen
            // sessions, remembers a non-empty choice and closes the window.
            try
            {
                odmmenuexe = true;
                // The backup is the previous list object itself, or a new empty list when there
                // was none.
                backupSessionTransportList = new List<SessionTransportForReseller>();
                if (_sessionTransportList != null)
                {
                    backupSessionTransportList = _sessionTransportList;
                }
                _sessionTransportList = e.SessionItemList;

                // An empty or null choice still replaces _sessionTransportList but is not saved to
                // the remembered list or the configuration.
                if (_sessionTransportList != null && _sessionTransportList.Count > 0)
                {
                    _sessionTransportPreList = _sessionTransportList;
                    if (Config.MailComposerConfigrationList.Count > 0)
                    {
                        MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                        if (mailComposerConfigration != null)
                        {
                            mailComposerConfigration.SelectedListItem = _sessionTransportList;
                        }
                    }
                }

                // On the Invoke path the window is also hidden after closing; both paths dispose
                // it and clear the field and the flag.
                if (selectSessionWindow != null)// ending process
                {
                    if (selectSessionWindow.InvokeRequired)
                    {
                        selectSessionWindow.Invoke(new MethodInvoker(delegate
                        {
                            selectSessionWindow.Close();
                            selectSessionWindow.Hide();
                            selectSessionWindow.Dispose();
                            AppCommon.Common.ReleaseReference(selectSessionWindow);
                            selectSessionWindow = null;
                            isSeesionWindowCreated = false;
                        }));
                    }
                    else
                    {
                        selectSessionWindow.Close();
                        selectSessionWindow.Dispose();
                        AppCommon.Common.ReleaseReference(selectSessionWindow);
                        selectSessionWindow = null;
                        isSeesionWindowCreated = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Dialogclose event in sessionwindow
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e">The DialogCloseEventArgs instance containing the event data.</param>
        private void selectSessionWindow_DialogClose(object sender, DialogCloseEventArgs e)
        {
            // Inserts the chosen reseller sessions only on OK and only when no newsletter is in
            // the composer.
            try
            {
                if (e.DialogResult == DialogResult.OK && !_isNewsLetterInComposer)
                {
                    // The configuration flag is set before insertion and stays set even when
                    // ManageResellerSession throws, since that exception is discarded just below.
                    Config.IsTemplateInComposer = true;
                    try
                    {
                        ManageResellerSession(_sessionTransportList);
                    }
                    catch
                    {
                    }
                    // The flag is cleared and the inspector shown whether or not insertion
                    // succeeded.
                    isSeesionWindowCreated = false;
                    this.ShowInspector();

                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Form closing event of SessionListingControl
        /// </summary>
        /// <param name="sender"> SessionListingControl</param>
        /// <param name="e">FormClosedEventArgs</param>
        private void SelectSessionWindow_FormClose(object sender, FormClosedEventArgs e)
        {
            // When no newsletter is in the composer, gives focus back to the inspector, closes and
            // disposes the reseller window, then waits 3 s.
            try
            {
                if (!_isNewsLetterInComposer)
                {
                    try
                    {
                        // Errors from activating the inspector are ignored so the window cleanup
                        // still runs.
                        inspector.Activate();
                    }
                    catch (CanceledByUserException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                    // Cleared before the cleanup and again inside it, so the flag ends clear on
                    // both paths.
                    isSeesionWindowCreated = false;
                    if (selectSessionWindow != null)// ending process
                    {
                        if (selectSessionWindow.InvokeRequired)
                        {
                            selectSessionWindow.Invoke(new MethodInvoker(delegate
                            {
                                selectSessionWindow.Close();
                                selectSessionWindow.Hide();
                                selectSessionWindow.Dispose();
                                Common.ReleaseReference(selectSessionWindow);
                                selectSessionWindow = null;
                                isSeesionWindowCreated = false;
                            }));
                        }
                        else
                        {
                            selectSessionWindow.Close();
                            selectSessionWindow.Dispose();
                            Common.ReleaseReference(selectSessionWindow);
                            selectSessionWindow = null;
                            isSeesionWindowCreated = false;
                        }
                    }
                    // The 3 s pause runs on the thread that raised the close event.
                    Thread.Sleep(3000);
                }
            }
            catch (CanceledByUserException)
            {

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Form closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectVendorSessionWindow_FormClose(object sender, FormClosedEventArgs e)
        {
            // Vendor counterpart of SelectSessionWindow_FormClose, with no newsletter check:
            // refocuses the inspector, disposes the vendor window and waits 3 s.
            try
            {
                try
                {
                    // Errors from activating the inspector are ignored so the window cleanup still
                    // runs.
                    inspector.Activate();
                }
                catch (CanceledByUserException)
                {

                }
                catch (Exception)
                {
                }
                // The flag is cleared before the window is released, so the next click creates a
                // new window.
                isVendorSeesionWindowCreated = false;
                if (selectVendorSessionWindow != null)// ending process
                {
                    if (selectVendorSessionWindow.InvokeRequired)
                    {
                        selectVendorSessionWindow.Invoke(new MethodInvoker(delegate
                        {
                            selectVendorSessionWindow.Close();
                            selectVendorSessionWindow.Dispose();
                            selectVendorSessionWindow = null;
                            Common.ReleaseReference(selectVendorSessionWindow);
                        }));
                    }
                    else
                    {
                        selectVendorSessionWindow.Close();
                        selectVendorSessionWindow.Dispose();
                        selectVendorSessionWindow = null;
                        Common.ReleaseReference(selectVendorSessionWindow);
                    }
                }
                // Pauses 3 s on the thread that raised the close event.
                Thread.Sleep(3000);
            }
            catch (CanceledByUserException)
            {

            }
            catch (Exception)
            {
            }

        }


        #endregion

        #region Mailmerge through campaign Selection

        /// <summary>
        /// Stores the campaign, its template details and the chosen mail-merge contacts and group
        /// contacts for SelectEmailCampaignWindow_DialogClose and ManageEmailCampaign.
        /// </summary>
        private void selectEmailCampaignWindow_TemplateSelect(object sender, ItemSelectedEventArgs<EmailCampaignSelected> e)
        {
            try
            {
                odmmenuexe = true;
                EmailCampaignSelected emailCampDetails = e.Item;
                // The template details are read before the null check below, so a null item throws
                // here and is shown by the catch.
                _selectedCampaignTemplateWithContacts = emailCampDetails.SelectCampaignTemplatesDetail;
                if (emailCampDetails != null)
                {
                    campaignID = emailCampDetails.CampaignId;
                }
                // Clear empties the previous list object, so any other holder of that same list
                // also sees it empty.
                if (finalNodeSelectedMailmergeContact != null)
                {
                    finalNodeSelectedMailmergeContact.Clear();
                }
                // A null or empty selection is stored as a new empty list, so the field is never
                // left null after this handler.
                if (emailCampDetails.SelectedMailMergeContact != null && emailCampDetails.SelectedMailMergeContact.Count > 0)
                {
                    finalNodeSelectedMailmergeContact = emailCampDetails.SelectedMailMergeContact;
                }
                else
                {
                    finalNodeSelectedMailmergeContact = new List<MailMergeContact>();
                }
                // Group contacts follow the same rule: clear the old list, then keep the new one
                // or an empty list.
                if (finalNodeSelectedMailmergeGroupContact != null)
                {
                    finalNodeSelectedMailmergeGroupContact.Clear();
                }
                if (emailCampDetails.SelectedMailMergeGroupContact != null && emailCampDetails.SelectedMailMergeGroupContact.Count > 0)
                {
                    finalNodeSelectedMailmergeGroupContact = emailCampDetails.SelectedMailMergeGroupContact;
                }
                else
                {
                    finalNodeSelectedMailmergeGroupContact = new List<MailMergeGroupContacts>();
                }
            }
            catch (Exception ex)
            {

                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// On OK, marks the composer as mail merge and, when no template is in the composer, closes
        /// the campaign window and runs ManageEmailCampaign behind a wait window; on Cancel it only
        /// closes the window.
        /// </summary>
        private void SelectEmailCampaignWindow_DialogClose(object sender, DialogCloseEventArgs e)
        {
            try
            {
                // The selection from the TemplateSelect event is copied into the field that the
                // campaign work reads.
                tempSelectedCampaignTemplateWithContacts = _selectedCampaignTemplateWithContacts;
                if (e.DialogResult == DialogResult.OK)
                {
                    // IsMailmerge is set on OK even when a template is already in the composer and
                    // no campaign work runs.
                    IsMailmerge = true;
                    if (_isTemplateInComposer == false)
                    {
                        try
                        {
                            if (SelectcampaignWindow != null)// ending process
                            {
                                if (SelectcampaignWindow.InvokeRequired)
                                {
                                    // BeginInvoke queues the close on the window's thread without
                                    // waiting for it to finish.
                                    SelectcampaignWindow.BeginInvoke(new MethodInvoker(delegate
                                    {
                                        SelectcampaignWindow.Close();
                                        SelectcampaignWindow.Dispose();
                                        SelectcampaignWindow = null;
                                        Common.ReleaseReference(SelectcampaignWindow);

                                    }));
                                }
                                else
                                {
                                    SelectcampaignWindow.Close();
                                    SelectcampaignWindow = null;
                                    Common.ReleaseReference(SelectcampaignWindow);
                                }
                            }
                        }


                        catch (CanceledByUserException)
                        {
                        }
                        catch (Exception)
                        {
                        }

                        // Cleared first so that an error left by an earlier run is not logged
                        // again.
                        invocationException = null;
                        // ManageEmailCampaign runs on a background thread while the modal
                        // WaitWindow below blocks this thread until it closes.
                        Thread t = new Thread(new ThreadStart(ManageEmailCampaign));
                        t.IsBackground = true;
                        t.Start();

                        waitWindow = new WaitWindow();
                        waitWindow.Message = "Processing your request, Please wait...";
                        DialogResult dr = waitWindow.ShowDialog();
                        if (waitWindow != null)
                        {
                            waitWindow.Dispose();
                        }
                        // If the worker is still running once the wait window closes, it is
                        // aborted.
                        if (t.IsAlive)
                        {
                            t.Abort();
                        }
                        // A Cancel result becomes CanceledByUserException, which the outer catch
                        // swallows; an error recorded by the worker is only logged, not shown.
                        if (dr == DialogResult.Cancel)
                        {
                            throw new CanceledByUserException();
                        }
                        if (invocationException != null)
                        {
                            ApplicationLog.AddFlat(this, LogSource.Exception, "Error in WebRequest call   :  " + Common.GetFirstException(invocationException));
                        }
                    }
                }
                // A cancelled dialog only closes and releases the campaign window.
                if (e.DialogResult == DialogResult.Cancel)
                {
                    if (SelectcampaignWindow != null)// ending process
                    {
                        if (SelectcampaignWindow.InvokeRequired)
                        {
                            SelectcampaignWindow.BeginInvoke(new MethodInvoker(delegate
                            {
                                SelectcampaignWindow.Close();
                                SelectcampaignWindow.Dispose();
                                SelectcampaignWindow = null;
                                Common.ReleaseReference(SelectcampaignWindow);

                            }));
                        }
                        else
                        {
                            SelectcampaignWindow.Close();
                            SelectcampaignWindow = null;
                            Common.ReleaseReference(SelectcampaignWindow);
                        }
                    }
                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception)
            {
            }
        }


        #endregion

        #region Inserting  selected vendor session



        /// <summary>
        /// Inserting session into body in the inspector window(new mail), using add-in with vendor email id
        /// </summary>
        /// <param name="selectedVendorSessions"></param>
        private void ManageVendorSession(IEnumerable<SessionTransport> selectedVendorSessions)
        {
            // The thread entry method takes no arguments, so the sessions are handed over through
            // this field.
            this.tempSelectedVendorSessions = selectedVendorSessions;

            // Cleared so that only an error from this run is logged below.
            invocationException = null;
            // The work runs on a background thread while the modal WaitWindow below blocks the
            // calling thread.
            Thread t = new Thread(new ThreadStart(ThreadStartAddVendorSession));
            t.IsBackground = true;
            t.Start();
            waitWindow = new WaitWindow();
            waitWindow.Message = "Processing your request, Please wait...";
            DialogResult dr = waitWindow.ShowDialog();
            if (waitWindow != null)
            {
                waitWindow.Dispose();
            }
            // A worker still running once the wait window closes is aborted.
            if (t.IsAlive)
            {
                t.Abort();
            }

            // A Cancel result is thrown as CanceledByUserException to the caller,
            // SelectVendorSessionWindow_DialogClose, which ignores it.
            if (dr == DialogResult.Cancel)
            {
                throw new CanceledByUserException();
            }
            // A worker error is written to the application log with its first exception and is not
            // shown to the user.
            if (invocationException != null)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in WebRequest call   :  " + Common.GetFirstException(invocationException));
            }
        }






        #endregion







    }





}
