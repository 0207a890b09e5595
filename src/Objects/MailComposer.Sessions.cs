/*
 * Maintains the compose window's session pickers, inserts chosen sessions into the mail's HTML
 * body as templates, and builds the tracking data for a newsletter send. FillSessionCombo lists
 * the available sessions grouped by type. AddSession inserts one session, records it in
 * addedTemplates and then rebuilds both removal lists, the command-bar combo and the ribbon
 * dropdown, from that collection. UpdateToolbarButtonsState enables buttons by reading comboValues
 * and removeSessionComboValues, which run parallel to the combo items. The flags isManualReseller
 * and isReseller pick which session source is used. SaveNewsLetterTrackingInfo collects the
 * recipients, expands group contacts and converts the campaign into tracking-service types before
 * calling TrackingManager.
 */
namespace cysaLin.Objects
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using cysaLin.AutoSuggestService;
    using cysaLin.CampaignTemplateService;
    using cysaLin.CompanyTrackingService;
    using cysaLin.ContactsService;
    using cysaLin.DispositionCodes;
    using cysaLin.Exceptions;
    using cysaLin.ExtendedDataValidation;
    using cysaLin.Forms;
    using cysaLin.NewsLetter;
    using cysaLin.NewsLetter.UI.Utils;
    using cysaLin.NewsLetter.UI.Views;
    using cysaLin.NewsLetter.UI.Views.ListControl;
    using cysaLin.QRcode;
    using cysaLin.SignatureService;
    using cysaLin.SkypeResellerTrackingService;
    using cysaLin.TrackingPageResolver;
    using cysaLin.TrackingService;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Ribbon;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    using CampaignTemplatesDetail = cysaLin.CampaignTemplateService.CampaignTemplatesDetail;
    using Exception = System.Exception;
    using Factory = Microsoft.Office.Tools.Ribbon.RibbonFactory;
    using FontStyle = System.Drawing.FontStyle;
    using NewsLetterSession = cysaLin.CampaignTemplateService.NewsLetterSession;

    #endregion //using

    /// <summary>
    /// Email Composer class
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// Fill Session Combo
        /// </summary>
        private void FillSessionCombo()
        {
            // comboValues runs parallel to the combo's items: entry k-1 holds the value for
            // 1-based ListIndex k, an empty string for the prompt and header rows and the session
            // key for session rows.
            this.comboValues = new ArrayList();

            this.sessionsComboBox.Clear();

            // Picks the session source by mode; the manual-reseller flag is tested first, so it
            // wins if both flags are set.
            if (this.isManualReseller)
            {
                this.vendorSessionList = SessionsManualManager.Instance.Sessions;
            }
            else if (this.isReseller)
            {
                this.vendorSessionList = this.singleVendorSessionList;
            }
            else
            {
                this.vendorSessionList = SessionsManager.Instance.Sessions;
            }

            // sort the sessions based on this.sessionTypes order
            ArrayList[] sorter = new ArrayList[this.sessionTypes.Length];

            for (int i = 0; i < sorter.Length; i++)
            {
                sorter[i] = new ArrayList();
            }

            // Keys look like "type=rest". The part before '=' is a 1-based session type number
            // that must lie between 1 and sessionTypes.Length, or indexing sorter[idx - 1] throws.
            int idx = -1;

            foreach (DictionaryEntry session in this.vendorSessionList)
            {
                string[] sessionTypeValue = ((string)session.Key).Split('=');

                if (this.isManualReseller)
                {
                    // In reseller modes the part after '=' must contain '#' followed by an
                    // integer, or Convert.ToInt32 throws. Only idx is used to place the session.
                    int companyId = Convert.ToInt32(sessionTypeValue[1].Split('#')[1]);
                    idx = Convert.ToInt32(sessionTypeValue[0]);
                }
                else if (this.isReseller)
                {
                    int companyId = Convert.ToInt32(sessionTypeValue[1].Split('#')[1]);
                    idx = Convert.ToInt32(sessionTypeValue[0]);
                }
                else
                {
                    idx = Convert.ToInt32(sessionTypeValue[0]);
                }

                // Buckets each session by its type so the combo can show types in sessionTypes
                // order, whatever order the dictionary enumerates in.
                sorter[idx - 1].Add(session);
            }

            int z = 0;

            // Items are numbered from 1 by ++z. For example, with two types, where type 1 holds
            // sessions A and B, the combo reads prompt, header 1, A, B, header 2, and comboValues
            // reads "", "", keyA, keyB, "".
            this.comboValues.Add(string.Empty);
            this.sessionsComboBox.AddItem(
                AddinResourceManager.GetString("item_SelectContent"), ++z);

            // Within a bucket the sessions are ordered by SessionsComparer. An empty bucket still
            // gets its header row.
            for (int i = 0; i < sorter.Length; i++)
            {
                ArrayList list = sorter[i];
                list.Sort(new SessionsComparer());

                string sessionType = this.sessionTypes[i];

                // The header row gets an empty value, so selecting it is treated like selecting
                // the prompt by UpdateToolbarButtonsState.
                sessionType = "-------- " + sessionType + " ---------";

                this.comboValues.Add(string.Empty);
                this.sessionsComboBox.AddItem(sessionType, ++z);

                for (int j = 0; j < list.Count; j++)
                {
                    DictionaryEntry session = (DictionaryEntry)list[j];
                    // The dictionary value is the display text and the key is stored as the
                    // selectable value.
                    this.comboValues.Add(session.Key);
                    this.sessionsComboBox.AddItem((string)session.Value, ++z);
                }
            }

            // Default selected item
            if (this.sessionsComboBox.ListCount > 0)
            {
                // ListIndex is 1-based here, so this selects the prompt row, which leaves Add and
                // View disabled.
                this.sessionsComboBox.ListIndex = 1;
            }
        }

        /// <summary>
        /// Fill remove session combo
        /// </summary>     
        private void FillRemoveSessionCombo()
        {
            try
            {
                // Builds the command-bar removal combo from addedTemplates.
                // removeSessionComboValues[0] is empty for the prompt, and entry k holds the
                // session id of the template at combo position k+1.
                if (this.removeSessionComboBox != null)
                {
                    this.removeSessionComboBox.Enabled = true;
                    this.removeSessionComboValues = new ArrayList();
                    this.removeSessionComboBox.Clear();
                    // Config.RemoveSessionDict maps a display title to "position#sessionId". The
                    // prompt row is stored as "1#zz".
                    Config.RemoveSessionDict.Clear();

                    int z = 0;
                    this.removeSessionComboValues.Add(string.Empty);

                    if (this.removeSessionComboBox.ListCount > 0)
                    {
                        this.removeSessionComboBox.Clear();
                    }

                    this.removeSessionComboBox.AddItem(AddinResourceManager.GetString("item_RemoveContent"), ++z);

                    Config.RemoveSessionDict.Add(AddinResourceManager.GetString("item_RemoveContent"), string.Format("{0}#{1}", z, "zz"));

                    string sessionTitle = "";
                    for (int i = 0; i < this.addedTemplates.Count; i++)
                    {
                        string Sid = this.addedTemplates[i].Session_ID;

                        // Manual and reseller session values hold "title#..." and only the title
                        // is kept. The plain SessionsManager value is already the title.
                        if (this.isManualReseller)
                        {
                            sessionTitle = ((string)SessionsManualManager.Instance.Sessions[Sid]).Split('#')[0].ToString();
                        }
                        else if (this.isReseller)
                        {
                            sessionTitle = ((string)SessionResellerManager.Instance.Sessions[Sid]).Split('#')[0].ToString();
                        }
                        else
                        {
                            sessionTitle = (string)SessionsManager.Instance.Sessions[Sid];
                        }

                        this.removeSessionComboValues.Add(Sid);
                        this.removeSessionComboBox.AddItem(sessionTitle, ++z);
                        // For example, the second inserted template produces an entry like title
                        // -> "3#sessionId", because the prompt holds position 1. Two templates can
                        // share a title (a session of two vendors); the first one's entry is kept.
                        if (!Config.RemoveSessionDict.ContainsKey(sessionTitle))
                            Config.RemoveSessionDict.Add(sessionTitle, string.Format("{0}#{1}", z, Sid));
                    }

                    // Selects the prompt row. Any exception while building the combo is shown to
                    // the user through Common.ShowException.
                    this.removeSessionComboBox.ListIndex = 1;
                }
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Fill remove session combo box items 
        /// </summary>
        public void FillRemoveSessionComboItems()
        {
            try
            {
                // Ribbon counterpart of FillRemoveSessionCombo. Each item's Tag carries
                // "position#sessionId", with positions counted from 1 even though
                // SelectedItemIndex is 0-based.
                if (this.ddlSessionComposerRibbon != null)
                {
                    this.ddlSessionComposerRibbon.Enabled = true;
                    this.removeSessionComboValues = new ArrayList();
                    if (Config.RemoveSessionDict.Count > 0)
                    {
                        // The global dictionary is cleared and then receives only the prompt
                        // entry. Per-session titles go into this composer's own
                        // MailComposerConfigration entry below.
                        Config.RemoveSessionDict.Clear();
                    }

                    int z = 0;
                    this.removeSessionComboValues.Add(string.Empty);

                    if (this.ddlSessionComposerRibbon.Items.Count > 0)
                    {
                        this.ddlSessionComposerRibbon.Items.Clear();
                    }


                    RibbonDropDownItem tempRemoveSessionCombo = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                    tempRemoveSessionCombo.Label = AddinResourceManager.GetString("item_RemoveContent");
                    // The prompt item is tagged "1#zz", which matches the global dictionary entry
                    // added next.
                    tempRemoveSessionCombo.Tag = string.Format("{0}#{1}", ++z, "zz");
                    this.ddlSessionComposerRibbon.Items.Add(tempRemoveSessionCombo);

                    Config.RemoveSessionDict.Add(AddinResourceManager.GetString("item_RemoveContent"), string.Format("{0}#{1}", z, "zz"));

                    string sessionTitle = "";
                    for (int i = 0; i < this.addedTemplates.Count; i++)
                    {
                        string Sid = this.addedTemplates[i].Session_ID;

                        if (this.isManualReseller)
                        {
                            sessionTitle = ((string)SessionsManualManager.Instance.Sessions[Sid]).Split('#')[0].ToString();
                        }
                        else if (this.isReseller)
                        {
                            sessionTitle = ((string)SessionResellerManager.Instance.Sessions[Sid]).Split('#')[0].ToString();
                        }
                        else
                        {
                            sessionTitle = (string)SessionsManager.Instance.Sessions[Sid];
                        }

                        this.removeSessionComboValues.Add(Sid);
                        RibbonDropDownItem tempRemoveSessionCombo1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        tempRemoveSessionCombo1.Label = sessionTitle;
                        tempRemoveSessionCombo1.Tag = string.Format("{0}#{1}", ++z, Sid);
                        this.ddlSessionComposerRibbon.Items.Add(tempRemoveSessionCombo1);
                        // The composer's configuration is found by ComposerGuid. A title already
                        // present keeps its first position, and nothing is recorded when no
                        // configuration matches.
                        if (Config.MailComposerConfigrationList.Count > 0)
                        {
                            MailComposerConfigration obj = Config.MailComposerConfigrationList.Find(val => val.MailComposerGuid.Equals(this.ComposerGuid));
                            if (obj != null && !obj.RemoveSessionDict.ContainsKey(sessionTitle))
                            {
                                obj.RemoveSessionDict.Add(sessionTitle, string.Format("{0}#{1}", z, Sid));
                            }
                        }
                    }

                    // The ribbon index is 0-based, so this selects the prompt item. Exceptions in
                    // this method are swallowed.
                    this.ddlSessionComposerRibbon.SelectedItemIndex = 0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Make sure Toolbar IS visible
        /// </summary>
        private void EnsureToolbarVisibility()
        {
            // The indexer throws when no toolbar has this name. The catch leaves bar null, and
            // nothing else happens.
            CommandBars commandBars = this.GetCommandBars();
            CommandBar bar = null;

            try
            {
                bar = commandBars[MailComposer.ToolBarName];
            }
            catch
            {
            }

            // The CommandBars COM reference is released as soon as the lookup is done; only the
            // bar itself is used afterwards.
            Common.ReleaseReference(commandBars);

            // The control id "btnLogo" plus this instance's hash code marks a toolbar built by
            // this composer. Without that control the bar is deleted and commandBar is cleared.
            if (bar != null)
            {
                // gotta also check wether the toolbar is recreated..
                if (bar.FindControl(Type.Missing, Type.Missing, "btnLogo" + this.GetHashCode(), true, true) == null)
                {
                    // delete it
                    bar.Delete();
                    Common.ReleaseReference(bar);

                    bar = null;
                    // With commandBar null, UpdateToolbarButtonsState skips all its work until a
                    // bar is assigned again.
                    this.commandBar = null;
                }
                else
                {
                    // A bar that still holds this composer's controls is only made visible again.
                    bar.Visible = true;
                }
            }
        }

        /// <summary>
        /// Update toolbar buttons
        /// </summary>
        public void UpdateToolbarButtonsState()
        {
            try
            {
                // Every toolbar control must exist. Otherwise the method does nothing, and any
                // exception inside it is swallowed.
                if (this.commandBar != null && this.sessionsComboBox != null && this.btnAddSession != null && this.btnViewSession != null && this.removeSessionComboBox != null && this.btnRemoveSession != null)
                {
                    int selectedIndex = 0;

                    /* session logic */
                    if (this.sessionsComboBox != null)
                    {
                        if (this.sessionsComboBox.ListCount > 0 || this.sessionsComboBox.ListIndex > 0)
                        {
                            selectedIndex = this.sessionsComboBox.ListIndex;

                            if (selectedIndex > 0)
                            {
                                // comboValues[ListIndex - 1] is the selected item's value. For
                                // example, ListIndex 3 reads comboValues[2], the first session key
                                // in the earlier example. Prompt and header rows yield an empty
                                // value and disable Add and View. Enabled is written only when it
                                // differs from the wanted state.
                                if ((this.comboValues != null && this.comboValues.Count > 0 ? (string)this.comboValues[selectedIndex - 1] : string.Empty) != string.Empty)
                                {
                                    if (!this.btnAddSession.Enabled)
                                    {
                                        this.btnAddSession.Enabled = true;
                                    }

                                    if (!this.btnViewSession.Enabled)
                                    {
                                        this.btnViewSession.Enabled = true;
                                    }
                                }
                                else
                                {
                                    if (this.btnAddSession.Enabled)
                                    {
                                        this.btnAddSession.Enabled = false;
                                    }

                                    if (this.btnViewSession.Enabled)
                                    {
                                        this.btnViewSession.Enabled = false;
                                    }
                                }
                            }
                        }
                    }

                    /* Remove Session logic */
                    if (this.addedTemplates.Count > 0)
                    {
                        // The removal logic runs after the session logic. Whenever it switches
                        // Remove, it also switches View, so it can override the View state set
                        // above.
                        if (!this.removeSessionComboBox.Enabled)
                        {
                            this.removeSessionComboBox.Enabled = true;
                        }

                        // This uses the same 1-based mapping as above: position 1 is the prompt,
                        // whose value removeSessionComboValues[0] is empty.
                        selectedIndex = this.removeSessionComboBox.ListIndex;

                        if (selectedIndex > 0)
                        {
                            if ((string)this.removeSessionComboValues[selectedIndex - 1] != string.Empty)
                            {
                                if (!this.btnRemoveSession.Enabled)
                                {
                                    this.btnRemoveSession.Enabled = true;
                                    this.btnViewSession.Enabled = true;
                                }
                            }
                            else if (this.btnRemoveSession.Enabled)
                            {
                                this.btnRemoveSession.Enabled = false;
                                this.btnViewSession.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        // With no inserted templates, Remove and View are both disabled, whatever
                        // the session combo shows.
                        if (this.btnRemoveSession.Enabled)
                        {
                            this.btnRemoveSession.Enabled = false;
                        }

                        if (this.btnViewSession.Enabled)
                        {
                            this.btnViewSession.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// calls the other methods, adds it to the templates list and so on
        /// </summary>
        /// <param name="session_ID">session id</param>
        private void AddSession(string session_ID)
        {
            // A session id already in addedTemplates is ignored, so each session appears in the
            // body at most once.
            if (!this.addedTemplates.ContainsKey(session_ID))
            {               
                var store = this.GetPersistStore();
                var parser = new HtmlParser(this.mailItem.HTMLBody);
                session_ID.Split('=')[1].Split('_');
                try
                {
                    // The second argument is true only for the first template in this mail. A null
                    // result means nothing is inserted and no state changes.
                    string template = this.PreviewTemplateResolverSingleSession(session_ID, this.addedTemplates.Count == 0, true);

                    if (template != null)
                    {
                        // The returned marker identifies where this template sits in the parsed
                        // body. It is stored so that ReplaceTemplate can find the template later.
                        int marker = parser.InsertTemplate(template, false, this.isReply, false);
                        Template addedTemplate = new Template();
                        addedTemplate.Session_ID = session_ID;
                        addedTemplate.TemplateMarker = marker;
                        addedTemplate.PreviewHTML = template;

                        if (this.isManualReseller)
                        {
                            string[] sessionTitleCompanyIdForPackage = ((string)SessionsManualManager.Instance.Sessions[session_ID]).Split('#');
                            addedTemplate.Title = sessionTitleCompanyIdForPackage[0].ToString();
                        }
                        else if (this.isReseller)
                        {
                            string[] sessionTitleCompanyIdForPackage = ((string)SessionResellerManager.Instance.Sessions[session_ID]).Split('#');
                            addedTemplate.Title = sessionTitleCompanyIdForPackage[0].ToString();
                        }
                        else
                        {
                            addedTemplate.Title = (string)SessionsManager.Instance.Sessions[session_ID];
                        }

                        this.addedTemplates.Add(addedTemplate);

                        // Every earlier template is written back at its marker with its stored
                        // PreviewHTML. Each template is also added to this composer's
                        // InsertedTemplatesList unless the list already holds it.
                        foreach (Template template1 in this.addedTemplates)
                        {
                            if (template1 != addedTemplate)
                            {
                                parser.ReplaceTemplate(template1.TemplateMarker, template1.PreviewHTML);
                            }

                            if (Config.MailComposerConfigrationList.Count > 0)
                            {
                                MailComposerConfigration obj = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid.Equals(this.ComposerGuid));
                                if (obj != null && !obj.InsertedTemplatesList.Contains(template1))
                                {
                                    obj.InsertedTemplatesList.Add(template1);
                                }
                            }
                        }

                        // The rebuilt source goes first to the persist store and then into
                        // mailItem.HTMLBody, so both hold the same body.
                        string htmlBody = parser.GetSource();

                        // commit the changes
                        store.SetContent(htmlBody);

                        // replace the body contents
                        this.WriteinInspector(htmlBody);

                        // The remove lists are rebuilt after addedTemplates changes, so they include
                        // the new entry.
                        this.FillRemoveSessionComboItems();
                        this.FillRemoveSessionCombo();

                        // Determine is Template is loaded for composeMail
                        this._isTemplateInComposer = true;
                        // After a session is inserted, the composer is flagged as holding a
                        // template and its newsletter flag is cleared. CanceledByUserException
                        // ends the method silently; other errors are reported with
                        // msg_TemplateAddError.
                        if (Config.MailComposerConfigrationList.Count > 0)
                        {
                            MailComposerConfigration obj = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid.Equals(this.ComposerGuid));
                            if (obj != null)
                            {
                                obj.IsTemplateInComposer = this._isTemplateInComposer;
                                obj.IsNewsLetterInComposer = false;
                            }
                        }
                    }
                }
                catch (CanceledByUserException)
                {
                }
                catch (Exception ex)
                {
                    Common.ShowException(AddinResourceManager.GetString("msg_TemplateAddError"), ex);
                }
            }
        }

        /// <summary>
        /// Sets the content of the mail item body with the html value supplied
        /// </summary>
        /// <param name="htmlstr">html content</param>
        private void WriteinInspector(string htmlstr)
        {
            // Writes the whole body at once: the HTML passed in replaces the mail item's entire
            // HTMLBody.
            this.mailItem.HTMLBody = htmlstr;
        }

        /// <summary>
        /// Add signature session
        /// </summary>
        /// <param name="cItem">campaign item</param>
        private void AddSignatureSession(CampaignTemplatesDetail cItem)
        {
            // Appends the last used signature's sessions to the campaign's sessions and writes the
            // result back into cItem.Sessions, so the caller's object changes. Each call appends
            // again, and nothing is changed when there is no signature or it has no sessions.
            List<NewsLetterSession> cList = new List<NewsLetterSession>(cItem.Sessions);
            if (this.lastUsedSign != null && this.lastUsedSign.Sessions.Length > 0)
            {
                foreach (SignatureSession item in this.lastUsedSign.Sessions)
                {
                    NewsLetterSession sessionNews = new NewsLetterSession();
                    sessionNews.SessionID = item.SessionID;
                    sessionNews.ParentCompanyID = item.ParentCompanyID;
                    sessionNews.ParamType = item.ParamType;
                    cList.Add(sessionNews);
                }

                cItem.Sessions = cList.ToArray();
            }
        }

        /// <summary>
        /// Get collection of nul used session
        /// </summary>
        /// <param name="cItem">Campaign item</param>
        /// <returns>collection</returns>
        public string GetCSVSession(CampaignTemplatesDetail cItem)
        {
            // Joins the session ids with commas; for example, ids 4, 7 and 9 give "4,7,9". An
            // empty Sessions array gives an empty string.
            string csvSession = string.Empty;
            if (cItem.Sessions.Length > 0)
            {
                foreach (NewsLetterSession nl in cItem.Sessions)
                {
                    if (string.IsNullOrEmpty(csvSession))
                    {
                        csvSession = nl.SessionID.ToString();
                    }
                    else
                    {
                        csvSession = string.Format("{0},{1}", csvSession, nl.SessionID.ToString());
                    }
                }
            }

            return csvSession;
        }

        /// <summary>
        /// Save Info
        /// <param name="cItem">Campaign item</param>
        /// <returns>NewsLetter Parameters</returns>
        /// </summary>
        private NewsLetterParameters SaveNewsLetterTrackingInfo(CampaignTemplatesDetail cItem)
        {
            // Returns null when the campaign has no sessions. Errors are sent by
            // Common.SendExceptionEmail and also end with null, because newsLetterParameters is
            // assigned only by the final call.
            NewsLetterParameters newsLetterParameters = null;
            string subject = this.mailItem.Subject;
            string csvSession = string.Empty;

            try
            {

                if (cItem.Sessions.Length > 0)
                {
                    // Signature sessions are merged before the CSV is built, so csvSession and the
                    // tracked campaign both include them.
                    this.AddSignatureSession(cItem);
                    csvSession = this.GetCSVSession(cItem);
                    ArrayList arrTo = new ArrayList();
                    ArrayList arrCc = new ArrayList();
                    ArrayList arrBcc = new ArrayList();

                    List<ContactsRecordTransport> lstSingleRecord = new List<ContactsRecordTransport>();

                    // CC and BCC addresses are kept as they are. A To address containing
                    // "@GroupContacts" is replaced by the email addresses of that group's
                    // contacts.
                    foreach (Recipient r in this.mailItem.Recipients)
                    {
                        string add = OutlookConnector.GetRecipientAddress(r);
                        if (r.Type == (int)OlMailRecipientType.olTo)
                        {
                            if (!add.Contains("@GroupContacts"))
                            {
                                arrTo.Add(add);
                            }
                            else
                            {
                                ContactsRecordTransport[] tempCont = ContactsManager.GetContactsByGroupID(Convert.ToInt32(add.Split('@')[1].Replace("GroupContacts", string.Empty).Split('.')[0]));
                                foreach (ContactsRecordTransport con in tempCont)
                                {
                                    arrTo.Add(con.Email1);
                                }

                                lstSingleRecord.AddRange(tempCont);
                            }
                        }
                        else if (r.Type == (int)OlMailRecipientType.olCC)
                        {
                            arrCc.Add(add);
                        }
                        else if (r.Type == (int)OlMailRecipientType.olBCC)
                        {
                            arrBcc.Add(add);
                        }
                    }

                    // This must be set before GetSendMailContactList runs, because that method
                    // reads GroupContactsRecordTransport to list the group contacts.
                    this.GroupContactsRecordTransport = lstSingleRecord.ToArray();
                    string toList = this.ToEmailString(arrTo);
                    string ccList = this.ToEmailString(arrCc);
                    string bccList = this.ToEmailString(arrBcc);


                    CampaignContactTrack tsContactList = this.GetSendMailContactList(cItem);
                    // A missing signature is sent as id 0.
                    int signatureId = this.uSign != null ? this.uSign.SignatureId : 0;
                    int currentCampaignTemplateId = this.tempSelectedCampaignTemplateWithContacts.CampaignTemplateID;

                    bool isMailmerge = IsMailmerge;

                    if (this.mailItem == null)
                    {
                        return null;
                    }
                    else
                    {
                        newsLetterParameters = TrackingManager.SaveNewsLetterTrackingInfo(tsContactList, subject, this.GetNewsLetterHtml(), csvSession, toList, ccList, bccList, signatureId, string.Empty, campaignID, isMailmerge);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SendExceptionEmail("SaveNewsLetterTrackingInfo", ex);
            }

            return newsLetterParameters;
        }
        /// <summary>
        /// Get send mail contact list
        /// </summary>
        /// <param name="cItem">compaign item</param>
        /// <returns>CampaignContactTrack</returns>
        public CampaignContactTrack GetSendMailContactList(CampaignTemplatesDetail cItem)
        {
            // Builds entries of the form "contactId#email", first from the mail-merge selection
            // and then from the expanded group contacts. Duplicates between the two sources are
            // not removed.
            CampaignContactTrack contactList = new CampaignContactTrack();

            List<string> contactEntries = new List<string>();

            if (this.finalNodeSelectedMailmergeContact != null && this.finalNodeSelectedMailmergeContact.Count > 0)
            {
                foreach (var item in this.finalNodeSelectedMailmergeContact)
                {
                    contactEntries.Add(string.Format("{0}#{1}", item.Contact_ID, item.Email));
                }
            }

            if (this.GroupContactsRecordTransport != null && this.GroupContactsRecordTransport.Count() > 0)
            {
                foreach (ContactsRecordTransport item in this.GroupContactsRecordTransport)
                {
                    contactEntries.Add(string.Format("{0}#{1}", item.Contact_ID, item.Email1));
                }
            }

            contactList.ContactList = contactEntries.ToArray();

            // The campaign is attached after conversion into the tracking service's own
            // CampaignTemplatesDetail type.
            contactList.CampaignTemplatesDetailInfo = this.GetTSCampaign(cItem);
            return contactList;
        }

        /// <summary>
        /// TS Campaign
        /// </summary>
        /// <param name="cItem">Campaign item</param>
        /// <returns>TS campaign</returns>
        public TrackingService.CampaignTemplatesDetail GetTSCampaign(CampaignTemplatesDetail cItem)
        {
            // Copies the ID, body, subject and title, plus each session's SessionID,
            // ParentCompanyID and ParamType, from the campaign-template service type to the
            // tracking service type. No other fields are copied, and cItem.Sessions must not be
            // null.
            TrackingService.CampaignTemplatesDetail trackingCampaign = new TrackingService.CampaignTemplatesDetail();

            List<TrackingService.NewsLetterSession> trackingSessions = new List<TrackingService.NewsLetterSession>();
            trackingCampaign.CampaignTemplateID = cItem.CampaignTemplateID;
            trackingCampaign.CampaignTemplateBody = cItem.CampaignTemplateBody;
            trackingCampaign.CampaignTemplateSubject = cItem.CampaignTemplateSubject;
            trackingCampaign.CampaignTemplateTitle = cItem.CampaignTemplateTitle;
            foreach (NewsLetterSession session in cItem.Sessions)
            {
                TrackingService.NewsLetterSession sessiondetail = new TrackingService.NewsLetterSession();
                sessiondetail.SessionID = session.SessionID;
                sessiondetail.ParentCompanyID = session.ParentCompanyID;
                sessiondetail.ParamType = session.ParamType;
                trackingSessions.Add(sessiondetail);
            }

            trackingCampaign.Sessions = trackingSessions.ToArray();
            return trackingCampaign;
        }

        /// <summary>
        /// TS campaign
        /// </summary>
        /// <param name="cItem">newstracking compaign</param>
        /// <returns>campaign item</returns>
        public CampaignTemplatesDetail GetCTCampaign(TrackingService.CampaignTemplatesDetail cItem)
        {
            // Inverse of GetTSCampaign: copies the same fields back from the tracking service type
            // into the campaign-template service type, which also needs a non-null Sessions array.
            CampaignTemplatesDetail campaign = new CampaignTemplatesDetail();
            List<NewsLetterSession> sessions = new List<NewsLetterSession>();
            campaign.CampaignTemplateID = cItem.CampaignTemplateID;
            campaign.CampaignTemplateBody = cItem.CampaignTemplateBody;
            campaign.CampaignTemplateSubject = cItem.CampaignTemplateSubject;
            campaign.CampaignTemplateTitle = cItem.CampaignTemplateTitle;
            foreach (TrackingService.NewsLetterSession session in cItem.Sessions)
            {
                NewsLetterSession sessiondetail = new NewsLetterSession();
                sessiondetail.SessionID = session.SessionID;
                sessiondetail.ParentCompanyID = session.ParentCompanyID;
                sessiondetail.ParamType = session.ParamType;
                sessions.Add(sessiondetail);
            }

            campaign.Sessions = sessions.ToArray();
            return campaign;
        }
    }
}
