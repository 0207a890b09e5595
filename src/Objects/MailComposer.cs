using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;
using cysaLin.CampaignTemplateService;
using cysaLin.ContactsService;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{ 
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        #region Private Structures (18)

        /// <summary>
        /// Used to store config info in the registry
        /// </summary>
        private const string RegistryKeyName = "Software\\cysaLin";

        #endregion Private Structures

        #region Delegates and Events (6)

        /// <summary>
        /// Worker Thread.
        /// The processing is done in a separate thread to avoid blocking the UI
        /// </summary>
        private Thread m_WorkerThread;

        /// <summary>
        /// Stop Thread Event
        /// </summary>
        private ManualResetEvent m_EventStopThread;

        /// <summary>
        /// Thread Stopped Event
        /// </summary>
        private ManualResetEvent m_EventThreadStopped;

        /// <summary>
        /// Event that get fired when a new message has to be written on the window
        /// </summary>
        public DelegateAddString m_DelegateAddString;

        /// <summary>
        /// Event that get fired when the thread is finished
        /// </summary>
        public DelegateThreadFinished m_DelegateThreadFinished;

        /// <summary>
        /// Get Fired when there's a click action on Popmenu
        /// </summary>
        public Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler newButtonClickHandler;

        /// <summary>
        /// indicates inupt from Salesforce menu
        /// </summary>
        public bool odmmenuexe;

        private const string MENU_BEFORES = "Play";

        /// <summary>
        /// Index of the viewMenu
        /// </summary>
        private int viewMenuIndex;

        public bool isSeesionWindowCreated;

        public bool isVendorSeesionWindowCreated;

        /// <summary>
        /// Is the run triggered by the MailItem Click
        /// </summary>
        private bool isMailMessageCall;

        public Guid ComposerGuid;

        public cysaLin.SignatureService.UserSignature CurrentlySelectedSignatureBeforeChange;

        /// <summary>
        /// Tag menu
        /// </summary>
        private string menuTag;

        public String OpenUrisessionID;
        
        #endregion Delegates and Events
        #region Private Structures

        private const string SalesforceV2ToolBarName = "Salesforce Outlook Edition Email";
        private const string SalesforceV2AddAndSendButtonCaption = "Send and Add";
        private const string SalesforceV1ToolBarName = "salesforce.com";
        private const string SalesforceV1AddAndSendButtonCaption = "Send and Add to Salesforce";
        private const string ToolBarName = "SolvoMex Toolbar";
        private const string MacroName = "UpdateButtonImage";

        private const string btnLogoCaption = "SolvoMex™";
        private const string btnLogoPicture = "DM_logo.bmp";
        private const string btnLogoMask = "DM_logo_mask.bmp";

        private const string btnExportContactsToDMCaption = "Export to DM";
        private const string btnExportContactsToDMPicture = "icon_contact_to_DM.bmp";
        private const string btnExportContactsToDMMask = "icon_contact_to_DM_mask.bmp";

        private const string btnImportContactsFromDMCaption = "Import from DM";
        private const string btnImportContactsFromDMPicture = "icon_contact_to_AB.bmp";
        private const string btnImportContactsFromDMMask = "icon_contact_to_AB_mask.bmp";

        private const string btnViewMyDMContactsCaption = "View my DM Contacts";
        private const string btnViewMyDMContactsPicture = "icon_contacts_view.bmp";
        private const string btnViewMyDMContactsMask = "icon_contacts_view_mask.bmp";

        private const string btnAddSessionCaption = "Insert";
        private const string btnAddSessionPicture = "icon_content_insert.bmp";
        private const string btnAddSessionMask = "icon_content_insert_mask.bmp";

        private const string btnViewSessionCaption = "Play";
        private const string btnViewSessionPicture = "icon_content_view.bmp";
        private const string btnViewSessionMask = "icon_content_view_mask.bmp";

        private const string btnRemoveSessionCaption = "Remove";
        private const string btnRemoveSessionPicture = "icon_content_remove.bmp";
        private const string btnRemoveSessionMask = "icon_content_remove_mask.bmp";

        private const string btnSendAndAddCaption = "Send && Add to SF";
        private const string btnSendAndAddPicture = "add_to_sfdc.bmp";
        private const string btnSendAndAddMask = "add_to_sfdc_mask.bmp";

        private const string btnTrackViewingCaption = "Track Viewing";
        private const string btnTrackViewingPicture = "icon_tracking.bmp";
        private const string btnTrackViewingMask = "icon_tracking_mask.bmp";

        private const string removeSessionComboText = "Play/Remove: Select content to be played or removed";
        
        private const string btnHelpCaption = "Help";
        private const string btnHelpPicture = "icon_help.bmp";
        private const string btnHelpMask = "icon_help_mask.bmp";

        private const string btnMailMergeCaption = "Mail Merge";
        private const string btnMailMergePicture = "mail-merge.png";
        private const string btnMailMergeMask = "mail-merge_mask.png";

        private const string btnLogoutCaption = "Logout";

        private string btnmenuaddCaption;
        private const string btnmenuaddPicture = "icon_help.bmp";
        private const string btnmenuaddMask = "icon_help_mask.bmp";

        private const string btnSettingsCaption = "Mail Type";

        private readonly Regex BodyExtractorRegex;

        private Outlook.MailItem mailItem;
        /// <summary>
        /// Mail Item object on which command bar button is added
        /// </summary>
        private Outlook.MailItem mailItems;
        private Outlook.Inspector inspector;
        private CommandBar commandBar;

        /// <summary>
        /// Command Bar Button to give access to Property Form
        /// </summary>
        private CommandBarControl btnmenuAdd;

        /// <summary>
        /// Vendor Command Bar
        /// </summary>
        private CommandBar menubar;
        /// <summary>
        /// Vendor Popup Button
        /// </summary>
        private CommandBarButton submenupopup;
        /// <summary>
        /// Vendor Popup control
        /// </summary>
        private CommandBarPopup vendorPopup;

        /// <summary>
        /// Button to provide access to menu
        /// </summary>
        private CommandBarPopup menupopup;
        /// <summary>
        /// Vendor Menu Building
        /// </summary>
        private const string MENU_BEFORE = "Help";


        /// <summary>
        /// Indicates whether the cursor is in the document format
        /// </summary>
        public bool isDocumentFormat;
        private int tempTemplateMarker;
        private HtmlParser tempParser;
        private cysaLin.SignatureService.UserSignature uLastSign;
        private bool isReply;
        private bool isInsertSignCase;
        private cysaLin.SignatureService.UserSignature lastUsedSign;

        private CommandBarButton btnLogo;

        /// <summary>
        /// Button for F2E Contact Export to DM
        /// </summary>
        private CommandBarButton btnExportContactsToDM;

        /// <summary>
        /// Button for F2E Contact Import from DM
        /// </summary>
        private CommandBarButton btnImportContactsFromDM;

        /// <summary>
        /// Button Used to launch F2E ViewMyDMContacts window
        /// </summary>
        private CommandBarButton btnViewMyDMContacts;

        /// <summary>
        /// This container holds the contacts that the user has checked in the F2E contact Export window.
        /// </summary>
        private ContactsService.ContactsRecordTransport[] GroupContactsRecordTransport;

        /// <summary>
        /// Check the drop down menu for an editor selected demo
        /// </summary>
        private CommandBarComboBox sessionsComboBox;

        private bool showSalesforceButtons;

        private bool hideSalesforceV1Buttons;

        private bool hideSalesforceV2Buttons;

        private bool isReseller;

        private bool isManualReseller;

        private bool isInternalUser;

        /// <summary>
        /// Drop down menu to select a session from another vendor
        /// </summary>
        private cysaLin.Forms.SelectSessionWindow selectSessionWindow;

        /// <summary>
        /// Button to add a session
        /// </summary>
        public CommandBarButton btnAddSession;

        /// <summary>
        /// Button to add a reseller session
        /// </summary>
        public CommandBarButton btnAddResellerSession;

        private const string btnResellerSessionAddText = "Select Session";

        /// <summary>
        /// Button to view a session
        /// </summary>
        private CommandBarButton btnViewSession;

        /// <summary>
        /// Dropdown with valid sessions to remove
        /// </summary>
        private CommandBarComboBox removeSessionComboBox;

        /// <summary>
        /// Button to remove a session
        /// </summary>
        private CommandBarButton btnRemoveSession;

        /// <summary>
        /// button to track Viewing info.
        /// </summary>
        private CommandBarButton btnTrackViewing;

        /// <summary>
        /// button to initiate help
        /// </summary>
        private CommandBarButton btnHelp;


        /// <summary>
        /// To add mail merge to Composer toolbar
        /// </summary>
        public CommandBarButton btnMailMerge;

        private CommandBarButton btnSendAndAdd;

        /// <summary>
        /// Button to log out the current user
        /// </summary>
        private CommandBarButton btnLogout;

        /// <summary>
        /// session string
        /// </summary>
        private readonly string[] sessionTypes;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep1;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep2;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep3;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep4;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep5;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep6;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep7;

        /// <summary>
        /// Seperator Button
        /// </summary>
        private CommandBarButton btnSep8;

        /// <summary>
        /// null object
        /// </summary>
        private object objNull;

        /// <summary>
        /// List of Vendors for a custom vendor in the Ribbon
        /// </summary>
        private ArrayList vendorListValue;

        /// <summary>
        /// List of Session for a custom vendor parent company in the Ribbon
        /// </summary>
        private ArrayList[] vendorSessionParentCompanyList;

        /// <summary>
        /// Array Collection for combo box
        /// </summary>
        private ArrayList comboValues;

        /// <summary>
        /// Array Collection for remove session combo box
        /// </summary>
        private ArrayList removeSessionComboValues;

        /// <summary>
        /// The session list for this vendor
        /// </summary>
        private VendorsList manualvendors;

        /// <summary>
        /// The session list for this vendor
        /// </summary>
        private SessionsList vendorSessionList;

        /// <summary>
        /// The session list for a vendor that are the same as the previously selected session
        /// </summary>
        private SessionsList allVendorSessionList;

        /// <summary>
        /// The session list for a vendor that are the same as the previously selected session
        /// </summary>
        private SessionsList singleVendorSessionList;

        /// <summary>
        /// To keep track of number of added MailMergeTemplates
        /// </summary>
        private TemplateCollection addedTemplates;
       
        private cysaLin.Forms.ViewDMContactsWindow viewDMContactsWindow;

        private string oldWindowCaption;

        private bool isSendAndAddToSalesforceClicked;

        private bool isSendInvoked;

        private bool isSent;

        /// <summary>
        /// This is used to remove salesforce V1 add button from the toolbar
        /// </summary>
        private Thread removeSalesforceV1ButtonThread;

        /// <summary>
        /// This is used to remove salesforce V2 add button from the toolbar
        /// </summary>
        private Thread removeSalesforceV2ButtonThread;

        /// <summary>
        /// Flag to see if object is disposed
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Mail Merge Session Composer Ribbon dropdown menu
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonDropDown ddlSessionComposerRibbon;

        /// <summary>
        /// content body
        /// </summary>
        private PersistMessageStore persistStore;

        /// <summary>
        /// Header
        /// </summary>
        private String header;

        private bool HandleWaitWindowFlag;

        /// <summary>
        /// Store Transport Session details
        /// </summary>
        private List<SessionTransportForReseller> _sessionTransportList;

        /// <summary>
        /// Store Pre-Transport Session details, to be fill in case of ManuelReseller / Subvendor
        /// </summary>
        public List<SessionTransportForReseller> _sessionTransportPreList;

        /// <summary>
        /// Store selected email campaigns
        /// </summary>
        private CampaignTemplatesDetail _selectedMailMergeTemplate;
        /// <summary>
        /// store selected email campains with contacts
        /// </summary>
        private CampaignTemptaeWithContacts _selectedCampaignTemplateWithContacts;

        /// <summary>
        /// Stor added email campaigns
        /// </summary>
        private List<CampaignTemplatesDetail> addedMail_MergeTemplate;

        private List<CampaignTemptaeWithContacts> addedEmailCampaign;

        /// <summary>
        /// List containing contacts for the seletced mailmerge templates
        /// Since some MM templates are associated with Contacts / Contact Groups only
        /// </summary>
        private List<MailMergeTemplateDetail> addedMailmergeTemplateList;

        private List<MailMergeTemplateDetail> addedEmailCampaignTemplateList;

        /// <summary>
        /// Flag set when send button is clicked by user in composer
        /// </summary>
        private bool IsSendMailMergeClicked;

        private SignatureService.UserSignature uSign;

        private bool hasSignature;

        /// <summary>
        /// Keeps track of mailmerge contacts in the selected mailmerge template(s)
        /// </summary>
        private List<MailMergeContact> finalNodeSelectedMailmergeContact;

        /// <summary>
        /// Keeps track of mailmerge contact group in the selected mailmerge template(s)
        /// </summary>
        private List<MailMergeGroupContacts> finalNodeSelectedMailmergeGroupContact;

        /// <summary>
        /// Is Newsletter name label added in footer
        /// </summary>
        public bool _isNewsLetterInComposer;

        /// <summary>
        /// Is Template name label added in footer
        /// </summary>
        public bool _isTemplateInComposer;


        /// <summary>
        /// Drop down menu to select a session from another vendor
        /// </summary>
        private cysaLin.Forms.SelectVendorSessionWindow selectVendorSessionWindow;

        /// <summary>
        /// Store Transport Session details
        /// </summary>
        private List<SessionTransport> _sessionVendorTransportList;

        /// <summary>
        /// Store Pre-Transport Session details, to be fill in case of ManuelReseller / SubVendor
        /// </summary>
        private List<SessionTransport> _sessionVendorTransportPreList;

        private CampaignTemplatesDetail campaignTemplatesselected;

        private TrackingService.NewsLetterParameters campaignParameters;

        private string campaignSubject;

        private cysaLin.Forms.WaitWindow waitWindow;

        private Exception invocationException;

        private bool stop_sending_mail_in_process;

        private TrackingService.TemplateParameters parameters;

        private List<SessionTransport> backupSessionVendorTransportList;

        private List<SessionTransportForReseller> backupSessionTransportList;

        private int campaignID;

        private bool IsMailmerge;

        private IEnumerable<SessionTransport> tempSelectedVendorSessions;

        private IEnumerable<SessionTransportForReseller> tempSelectedResellerSessions;

        private CampaignTemplatesDetail tempSelectedCampaignTemplate;

        private CampaignTemptaeWithContacts tempSelectedCampaignTemplateWithContacts;

        private cysaLin.Forms.SelectCampaign SelectcampaignWindow;

        private bool isTrackingImgupdated;

        #endregion Private Structures

        public event ODMMenuEvent ODMmenuevents;

    	public event EventHandler Close;

    	public void CloseComposer()
        {
            if (inspector != null)
            {
                // This composer's window is closed; the call does nothing when either the
                // configuration list or the queue is empty.
                if(Config.MailComposerConfigrationList.Count > 0 && Config.QueueMailComposerIds.Count > 0)
                {
                    Guid g = this.ComposerGuid;
                    if (g == this.ComposerGuid)
                    {
                        MailComposerConfigration composerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                        if(composerConfigration != null)
                        {
                            composerConfigration.IsTemplateInComposer = false;
                            composerConfigration.IsNewsLetterInComposer = false;
                            if(composerConfigration.SelectedListItem != null)
                            {
                                composerConfigration.SelectedListItem.Clear();
                            }
                            if(composerConfigration.SelectedVendorSessionListItem !=null)
                            {
                                composerConfigration.SelectedVendorSessionListItem.Clear();
                            }
                            if(composerConfigration.RemoveSessionDict != null)
                            {
                                composerConfigration.RemoveSessionDict.Clear();
                            }
                            Outlook._Inspector inspector1 = (Outlook._Inspector)composerConfigration.MailComposerObject.inspector;
                            // olDiscard closes the window without saving, so any unsent content in
                            // that composer is dropped. Closing it disposes this composer, which
                            // takes it out of the list and the queue.
                            inspector1.Close(Outlook.OlInspectorClose.olDiscard);
                            Config.MailComposerConfigrationList.Remove(composerConfigration);
                        }


                    }
                    else if (Config.MailComposerConfigrationList.Exists(i => i.MailComposerGuid == g))
                    {
                        MailComposerConfigration composerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == g);
                        if (composerConfigration != null)
                        {
                            composerConfigration.IsTemplateInComposer = false;
                            composerConfigration.IsNewsLetterInComposer = false;
                            if (composerConfigration.SelectedListItem != null)
                            {
                                composerConfigration.SelectedListItem.Clear();
                            }
                            if (composerConfigration.SelectedVendorSessionListItem != null)
                            {
                                composerConfigration.SelectedVendorSessionListItem.Clear();
                            }
                            if (composerConfigration.RemoveSessionDict != null)
                            {
                                composerConfigration.RemoveSessionDict.Clear();
                            }
                            Outlook._Inspector inspector1 = (Outlook._Inspector)composerConfigration.MailComposerObject.inspector;
                            inspector1.Close(Outlook.OlInspectorClose.olDiscard);
                            Config.MailComposerConfigrationList.Remove(composerConfigration);
                            Config.QueueMailComposerIds.Dequeue();
                        }
                    }
                }

               
            }
            else if (Config.HostApplication.ActiveInspector() != null)
            {
                Outlook._Inspector ov = (Outlook._Inspector)Config.HostApplication.ActiveInspector();
                // This window is also closed with olDiscard, so its unsaved edits are lost.
                ov.Close(Outlook.OlInspectorClose.olDiscard);
            }
        }

        /// <summary>
        /// This activates the composer's window when an inspector is held.
        /// </summary>
        public void ActivateInspector()
        {
            if (inspector != null)
            {
                ((Outlook._Inspector)inspector).Activate();
            }

        }

        /// <summary>
        /// This throws if inspector is null, because no check is made before the cast and the
        /// Activate call.
        /// </summary>
        public void ShowInspector()
        {
            ((Outlook._Inspector)inspector).Activate();
            // Inspector_Activate is called directly after Activate so the activation handling runs
            // right away, without waiting for Outlook to raise the event.
            this.Inspector_Activate();
        }

        /// <summary>
        /// This starts a background poller that keeps hiding the Salesforce V1 "Send and Add to
        /// Salesforce" button for as long as this object is not disposed.
        /// </summary>
        private void RemoveSalesforceV1AddButton()
        {
            this.removeSalesforceV1ButtonThread = new Thread(new ThreadStart(this.RemoveSalesforceV1AddButtonThreadFunc));
            // As a background thread, the poller never keeps the process alive; it ends when
            // isDisposed becomes true or when the process exits.
            this.removeSalesforceV1ButtonThread.IsBackground = true;
            this.removeSalesforceV1ButtonThread.Priority = ThreadPriority.BelowNormal;
            this.removeSalesforceV1ButtonThread.Start();
        }

        /// <summary>
        /// This is the same poller as the V1 one, but it targets the V2 toolbar and its "Send and
        /// Add" button caption.
        /// </summary>
        private void RemoveSalesforceV2AddButton()
        {
            this.removeSalesforceV2ButtonThread = new Thread(new ThreadStart(this.RemoveSalesforceV2AddButtonThreadFunc));
            this.removeSalesforceV2ButtonThread.IsBackground = true;
            this.removeSalesforceV2ButtonThread.Priority = ThreadPriority.BelowNormal;
            this.removeSalesforceV2ButtonThread.Start();
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void RemoveSalesforceV1AddButtonThreadFunc()
        {
            try
            {
                // The loop polls once per second because the Salesforce add-in can add or re-show
                // its toolbar after this composer has loaded.
                while (!this.isDisposed)
                {
                    CommandBars commandBars = this.GetCommandBars();
                    if (commandBars != null)
                    {
                        CommandBar menu_cbr = null;
                        try
                        {
                            // The CommandBars indexer throws when no toolbar has that name. That
                            // exception is swallowed, so menu_cbr stays null.
                            menu_cbr = commandBars[SalesforceV1ToolBarName];
                        }
                        catch
                        {
                        }
                        // The CommandBars COM reference is released on every pass, so each
                        // iteration works with a fresh object and no references pile up across the
                        // one-second loop.
                        Common.ReleaseReference(commandBars);
                        commandBars = null;
                        bool isVisible = false;
                        try
                        {
                            // Reading Visible on a null menu_cbr throws a NullReferenceException;
                            // it is caught here, so isVisible stays false when the toolbar is
                            // absent.
                            isVisible = menu_cbr.Visible;
                        }
                        catch
                        {
                        }
                        if (menu_cbr != null)
                        {
                            if (isVisible)
                            {
                                CommandBarButton btnSalesForce = null;
                                try
                                {
                                    // The button is found by its caption text. If the Salesforce
                                    // add-in changes that caption, the lookup throws and the
                                    // button is never hidden.
                                    btnSalesForce = (CommandBarButton)menu_cbr.Controls[SalesforceV1AddAndSendButtonCaption];
                                }
                                catch
                                {
                                }
                                bool isSFButtonVisible = false;
                                try
                                {
                                    isSFButtonVisible = btnSalesForce.Visible;
                                }
                                catch
                                {
                                }
                                if (btnSalesForce != null)
                                {
                                    if (isSFButtonVisible)
                                    {
                                        try
                                        {
                                            // The button is hidden, not deleted, so the Salesforce
                                            // add-in still owns it. Because the loop runs again
                                            // every second, the button is hidden again if it
                                            // reappears.
                                            btnSalesForce.Visible = false;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // Every COM object obtained in the loop is released before the
                                    // thread sleeps, so nothing is held across iterations.
                                    Common.ReleaseReference(btnSalesForce);
                                    btnSalesForce = null;
                                }
                            }
                            Common.ReleaseReference(menu_cbr);
                            menu_cbr = null;
                        }
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException)
            {
                // Stop finding salesforce toolbar
            }
            catch (Exception exception)
            {
                ExceptionManager.AsyncPostException("Exception occured when hiding SF 'Send and Add' button.", exception);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void RemoveSalesforceV2AddButtonThreadFunc()
        {
            try
            {
                // This loop follows the same rules as the V1 poller: a toolbar lookup by name, a
                // one-second interval, and release of every reference before sleeping.
                while (!this.isDisposed)
                {
                    CommandBars commandBars = this.GetCommandBars();
                    if (commandBars != null)
                    {
                        CommandBar menu_cbr = null;
                        try
                        {
                            menu_cbr = commandBars[SalesforceV2ToolBarName];
                        }
                        catch
                        {
                        }
                        Common.ReleaseReference(commandBars);
                        commandBars = null;
                        bool isVisible = false;
                        try
                        {
                            isVisible = menu_cbr.Visible;
                        }
                        catch
                        {
                        }
                        if (menu_cbr != null)
                        {
                            if (isVisible)
                            {
                                CommandBarButton btnSalesForce = null;
                                try
                                {
                                    btnSalesForce = (CommandBarButton)menu_cbr.Controls[SalesforceV2AddAndSendButtonCaption];
                                }
                                catch
                                {
                                }
                                bool isSFButtonVisible = false;
                                try
                                {
                                    isSFButtonVisible = btnSalesForce.Visible;
                                }
                                catch
                                {
                                }
                                if (btnSalesForce != null)
                                {
                                    if (isSFButtonVisible)
                                    {
                                        try
                                        {
                                            btnSalesForce.Visible = false;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    Common.ReleaseReference(btnSalesForce);
                                    btnSalesForce = null;
                                }
                            }
                            Common.ReleaseReference(menu_cbr);
                            menu_cbr = null;
                        }
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException)
            {
                // Stop finding salesforce toolbar
            }
            catch (Exception exception)
            {
                ExceptionManager.AsyncPostException("Exception occured when hiding SF 'Send and Add' button.", exception);
            }
        }

        /// <summary>
        /// This adds the signature banner only once per composer, because hasSignature blocks any
        /// repeat. It does nothing when the IncludeSignatureBanner setting is off.
        /// </summary>
        public void AddSignatureMarker(bool isSignatureActive = true)
        {
            PersistMessageStore store = GetPersistStore();
            // Settings are reloaded so that a change to IncludeSignatureBanner saved elsewhere is
            // seen before it is checked.
            Properties.Settings.Default.Reload();
            if (!Properties.Settings.Default.IncludeSignatureBanner)
                return;
            if (hasSignature)
                return;
            string body = store.GetContent(true);
            body = Common.CleanWiredCharacter(body);
            // The parser is built from the cleaned content; its output becomes the new body.
            HtmlParser pr = new HtmlParser(body);

            uSign = SignatureManager.Instance.UserCurrentSignature;
            // A LastSelectedSignatureId of zero or less means no signature was chosen, so the id
            // is seeded from the signature the user last selected, when there is one.
            if (Config.LastSelectedSignatureId <= 0 && SignatureManager.Instance.UserLastSelectedSignature != null)
            {
                Config.LastSelectedSignatureId = SignatureManager.Instance.UserLastSelectedSignature.SignatureId;
            }
            cysaLin.SignatureService.UserSignature currSign = SignatureManager.Instance.UserMultiSignBannerList.Find(x => x.SignatureId == Config.LastSelectedSignatureId);

            // A signature is inserted when it has text and a session, whose placeholder becomes
            // its link below.
            if (uSign != null && !string.IsNullOrEmpty(uSign.SignatureText) && uSign.Sessions.Count() > 0)
            {
                hasSignature = true;

                // The marker is added before the signature is inserted, because InsertNewSignature
                // and InsertSignatureQuote insert at that marker.
                pr.AddSignatureMarker(true, isReply);

                string bodyOut = uSign.SignatureText;
                string strFirstSessionId = string.Empty;

                // The last selected banner wins over the user's current signature. When it is
                // found, its id is remembered; otherwise LastSelectedSignatureId is reset to zero.
                if (currSign != null && !string.IsNullOrEmpty(currSign.SignatureText) && currSign.Sessions.Count() > 0)
                {
                    lastUsedSign = currSign;
                    bodyOut = currSign.SignatureText;
                    Config.IsLastSelectedSignatureInComposer = true;
                    Config.LastSelectedSignatureId = currSign.SignatureId;
                    strFirstSessionId = currSign.Sessions[0].SessionID.ToString();
                }
                else
                {
                    lastUsedSign = uSign;
                    bodyOut = uSign.SignatureText;
                    Config.IsLastSelectedSignatureInComposer = false;
                    Config.LastSelectedSignatureId = 0;
                    strFirstSessionId = uSign.Sessions[0].SessionID.ToString();
                }

                CurrentlySelectedSignatureBeforeChange = SignatureManager.Instance.UserMultiSignBannerListCopy.Find(x => x.SignatureId == lastUsedSign.SignatureId);

                // Only the placeholder for the first session is swapped for a tracked preview
                // link. For example, "[SIGN_57]" becomes the detect.aspx URI built for session 57,
                // and placeholders for any other sessions stay as they are.
                bodyOut = bodyOut.Replace(String.Format("[SIGN_{0}]", strFirstSessionId), BuildSignaturePreviewURI(strFirstSessionId));
                // This overwrites SignatureText on the shared signature object, so later reads of
                // lastUsedSign see the text with the link already filled in.
                lastUsedSign.SignatureText = bodyOut;

                if (isReply)
                {
                    pr.InsertSignatureQuote(bodyOut);
                }
                else
                {
                    pr.InsertNewSignature(bodyOut);
                }

                MailComposerConfigration mailComposerConfigration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                if(mailComposerConfigration != null)
                {
                    mailComposerConfigration.IsSignVisible = true;
                }
            }
            else
            {
                // When there is no usable signature, a marker is still written, with false as its
                // first argument, so that a later insert has a place to go.
                pr.AddSignatureMarker(false, isReply);
            }

            // The quote placeholder is stripped before the body is stored and written back to the
            // composer window.
            body = pr.GetSource().Replace("#_SolvoMexSignatureQuote#", String.Empty);
            store.SetContent(body);
            WriteinInspector(body);
        }

        /// <summary>
        /// This builds the tracked preview link for one session. The query values are encrypted
        /// into a single "params" value, and sessType is appended in clear text after it.
        /// </summary>
        public string BuildSignaturePreviewURI(string sessionID)
        {
            string typeStr = "full";
            
            // The company, user, promotion and reseller ids are taken straight from LoginManager.
            // cid is always the anonymous contact and sentMailId 0.
            string params_ = "pcid=" + LoginManager.Instance.ParentCompany_ID.ToString()
                + "&cid=" + Common.AnonymousContact_ID + "&uid=" + LoginManager.Instance.User_ID.ToString()
                + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID.ToString()
                + "&Reseller_ID=" + LoginManager.Instance.Reseller_ID.ToString()
                + "&sessID=" + sessionID.ToString() + "&sentMailId=0";
            

            params_ = "params=" + Common.Encrypt(params_);

            params_ += "&sessType=" + typeStr;
            string port = string.Empty;
            if (Common.Port != "80")
            {
                port = ":" + Common.Port;
            }
            params_ = "http://www.contenthost.example" + port + "/mailHandler/detect.aspx?" + params_;
            
            return params_;
        }

        /// <summary>
        /// isInsertSignCase is true only while ReplaceSignature runs. The worker thread reads it, so
        /// in insert mode it skips the fallback removal of the non-reply signature.
        /// </summary>
        public void InsertSignature(SignatureService.UserSignature uSign, bool isReply = false)
        {
            isInsertSignCase = true;
            ReplaceSignature(uSign, isReply);
            isInsertSignCase = false;
        }

        public void RemoveSignature(bool isReply = false)
        {
            // This reads mailItem.HTMLBody directly, so it throws when mailItem is null.
            System.String source = mailItem.HTMLBody;
            HtmlParser pr = new HtmlParser(source);
            // If no reply-style signature was found, removal is tried again in the non-reply form.
            if(!pr.RemoveSignature(isReply))
            { 
               pr.RemoveSignature(false);
            }
            String text = pr.GetSource();
            persistStore.SetContent(pr.GetSource());
            WriteinInspector(text);
            
        }

        /// <summary>
        /// This shows a modal wait window while ThreadUpdateSignature runs on a background thread.
        /// It returns only after that dialog closes.
        /// </summary>
        public void ReplaceSignature(SignatureService.UserSignature uSign, bool ISReply = false)
        {
            this.isReply = ISReply;
            this.lastUsedSign = uSign;
            invocationException = null;
            Thread s = new Thread(ThreadUpdateSignature);
            s.IsBackground = true;
            s.Start();
            waitWindow = new cysaLin.Forms.WaitWindow();
            waitWindow.Message = "Updating Signature, Please wait...";
            // The dialog is expected to be closed by HandleWaitWindow from the worker's finally
            // block, but only when HandleWaitWindowFlag is set.
            DialogResult dialogResult = waitWindow.ShowDialog();
            if (waitWindow != null)
                waitWindow.Dispose();
            // The worker is aborted if it is still running when the dialog closes, for example
            // after a cancel. Its ThreadAbortException is logged rather than passed on.
            if (s.IsAlive)
                s.Abort();
            // A cancel is turned into CanceledByUserException, so callers must handle it.
            if (dialogResult == DialogResult.Cancel)
            {
                throw new cysaLin.Exceptions.CanceledByUserException();
            }
            // invocationException is cleared before the worker starts, so only this call's error
            // is logged.
            if (invocationException != null)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ReplaceSignature call   :  " + Common.GetFirstException(invocationException));
            }
        }

        public void ThreadUpdateSignature()
        {
            try
            {
                
                // The short delay gives ShowDialog time to display the wait window before the work
                // starts.
                Thread.Sleep(200);
                bool isreply = this.isReply;
                cysaLin.SignatureService.UserSignature uSign = lastUsedSign;

                String source = mailItem.HTMLBody;
                HtmlParser pr = new HtmlParser(source);
                // The untouched body is stored first, so the persisted content matches the
                // composer even if a later step throws.
                persistStore.SetContent(source);


                // The non-reply removal is tried as a fallback only when it is not an insert. The
                // reset on the next line runs only inside that branch.
                if (!pr.RemoveSignature(isreply) && !isInsertSignCase)
                {
                    pr.RemoveSignature(false);
                    isInsertSignCase = false;
                }

                if (uSign != null && !string.IsNullOrEmpty(uSign.SignatureText) && uSign.Sessions.Count() > 0)
                {
                    hasSignature = true;

                    // A fixed empty spacer table with the id sign_template_1000 is always appended
                    // after the signature text, whose first session's placeholder becomes its
                    // tracked preview link as in AddSignatureMarker.
                    string bodyOut = string.Format("{0}{1}", uSign.SignatureText.Replace(String.Format("[SIGN_{0}]", uSign.Sessions[0].SessionID), BuildSignaturePreviewURI(uSign.Sessions[0].SessionID.ToString())), "<table width='100%' cellspacing='0' cellpadding='0' border='0' id=\"sign_template_1000\" style='width:100.0%;mso-cellspacing:0in;background:white;mso-yfti-tbllook: 1184;mso-padding-alt:0in 0in 0in 0in' class='MsoNormalTable'> <tbody><tr style='mso-yfti-irow:0;mso-yfti-firstrow:yes;mso-yfti-lastrow:yes'>  <td valign='top' style='padding:7.5pt 7.5pt 7.5pt 7.5pt'>  </td></tr></tbody></table>");

                    // When no signature marker is present after removal, the parser is rebuilt
                    // from the live body and a marker is added so that InsertNewSignature has a
                    // place to insert.
                    if (!pr.Source.ToLower().Contains("SolvoMexSignatureMarker".ToLower()))
                    {
                        String source2 = mailItem.HTMLBody;
                        pr = new HtmlParser(source2);
                        // This passes the field isReply rather than the local copy isreply, which
                        // was taken when the thread started.
                        pr.AddSignatureMarker(true, isReply);
                    }
                    pr.InsertNewSignature(bodyOut);
                    String sourceOutput = pr.GetSource().Replace("#_SolvoMexSignatureQuote#", string.Empty);
                    persistStore.SetContent(sourceOutput);
                    WriteinInspector(sourceOutput);
                    // The chosen banner is saved as the selected one and recorded in Config, so
                    // the next AddSignatureMarker picks it.
                    SignatureManager.Instance.SaveSelectedSignatureBanner(uSign.SignatureId);
                    Config.LastSelectedSignatureId = uSign.SignatureId;
                }
                else
                {
                    // When there is no usable signature, the result is a body with the signature
                    // removed and nothing inserted.
                    pr.RemoveSignature(isreply);
                    String sourceOutput = pr.GetSource().Replace("#_SolvoMexSignatureQuote#", string.Empty);
                    persistStore.SetContent(sourceOutput);
                    WriteinInspector(sourceOutput);
                }
            }
            catch(ThreadAbortException tae)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in updateSignature ThreadAbortException  :  " + Common.GetFirstException(tae));    

            }
            catch (Exception e)
            {
                invocationException = e;
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in updateSignature call   :  " + Common.GetFirstException(invocationException));
            }
            finally
            {
                if (HandleWaitWindowFlag)
                    HandleWaitWindow();
            }
        }

        /// <summary>
        /// Remove Duplicated  outlook attachment for image001.png etc
        /// </summary>
        /// <param name="mMailItem"></param>
        private void RemoveUnusedAttachments(Outlook.MailItem mMailItem, bool isMailMerge)
        {
            // Only names like "image001.png" count: exactly three digits and a three-character
            // extension. Other attachments are never touched.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^image\d{3}\.\w{3}$");

            Outlook.Attachments attachments;
            System.Collections.ArrayList toRemove = new System.Collections.ArrayList();

            string body;
            // This uses the non-short-circuit &, so both sides are always evaluated. The given
            // item is used only in mail-merge mode; otherwise the composer's own mailItem is used.
            if (mMailItem != null & isMailMerge)
            {
                body = mMailItem.HTMLBody.ToLower();
                attachments = mMailItem.Attachments;
            }
            else
            {
                body = mailItem.HTMLBody.ToLower();
                attachments = mailItem.Attachments;
            }


            foreach (Outlook.Attachment attachment in attachments)
            {
                string displayName = attachment.DisplayName;

                // An image is kept when the lower-cased body references it as "cid:" plus its
                // display name. The match is a substring test, so a reference to image001.png.x
                // would also keep image001.png.
                if (r.IsMatch(displayName) && ((body.IndexOf("cid:" + displayName.ToLower()) == -1)))
                {
                    // Deletion is deferred until after the loop, because deleting while
                    // enumerating Attachments would change the collection being walked.
                    toRemove.Add(attachment);
                }
            }
            for (int i = 0; i < toRemove.Count; i++)
            {
                ((Outlook.Attachment)toRemove[i]).Delete();
            }

            toRemove.Clear();

        }

        /// <summary>
        /// CommandBars is read through late binding on the inspector. Any failure, such as a closed
        /// inspector, returns null, and callers must check for it.
        /// </summary>
        private Microsoft.Office.Core.CommandBars GetCommandBars()
        {
            Microsoft.Office.Core.CommandBars RetCommandBars = null;

            try
            {
                RetCommandBars = (Microsoft.Office.Core.CommandBars)inspector.GetType().InvokeMember(
                    "CommandBars",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    inspector,
                    null);
            }
            catch
            {
                RetCommandBars = null;
            }

            return RetCommandBars;
        }

        /// <summary>
        /// Called when the user clicks on the solvoMex logo button that has been added/attached to the toolbar
        /// </summary>
        /// <param name="Ctrl"></param>
        /// <param name="CancelDefault"></param>
        private void btnLogo_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                // Common.OpenURI falls back to the browser object where the shell cannot open the
                // page; when that fails too, the error is shown.
                Common.OpenURI("https://www.contenthost.example/it/#/index/contactUs");
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// The button image is set by running a Word macro named by MacroName, passing the toolbar
        /// name, the button name, and the image and mask paths under the install directory's Images
        /// folder.
        /// </summary>
        private void SetButtonImageMSWord(Word.Application wordApp, string buttonName, string pictureFilename, string maskFilename)
        {
            Type type = wordApp.GetType();
            string imagesPath = Config.InstallPath + "Images\\";
            object[] invokeArgs = new object[] { MacroName, ToolBarName, buttonName, imagesPath + pictureFilename, imagesPath + maskFilename };
            type.InvokeMember("Run", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, wordApp, invokeArgs);
        }

        /// <summary>
        /// Only the keys are returned, sorted by their default comparer; the values are dropped.
        /// Keys of mixed types make Sort throw.
        /// </summary>
        public System.Collections.ICollection SortedHashTypes(Hashtable ht)
        {
            ArrayList keys = new ArrayList();
            keys.AddRange(ht.Keys);
            keys.Sort();
            return keys;
        }
        /// <summary>
        /// Method is used to free resources used by idevice UI of MailItem, removes buttons if they are laoded previously.
        /// </summary>
        /// <param name="control">CommandBarPopup object to be free</param>
        private void RemoveMenuCommandControl(CommandBarPopup control)
        {
            if (control != null)
            {
                // The control is disabled and hidden before it is deleted, so it disappears even
                // if Delete fails. Delete(false) removes it permanently instead of temporarily.
                control.Enabled = control.Visible = false;
                control.Delete(false);
                Common.ReleaseReference(control);
            }
        }

        public void submenupopup_Click(CommandBarButton ctrl, ref bool CancelDefaulta)
        {
            try
            {
                // Both checks compare against an empty string, so this only skips a blank
                // DescriptionText after trimming. A null DescriptionText throws and is reported by
                // the catch.
                if (!ctrl.DescriptionText.ToString().Trim().Equals("".Trim()) & !ctrl.DescriptionText.ToString().Trim().Equals(String.Empty))
                {
                    String strsess = ctrl.DescriptionText.ToString();
                    // DescriptionText is expected as "sessionId#..."; the part before the first
                    // '#' is the session id. The full string is still passed to AddSession.
                    String sessid = strsess.Split('#')[0].ToString();

                    this.AddSession(strsess);
                    OpenUrisessionID = sessid;
                    ApplicationLog.Add(this, LogSource.Method, "SessionSelected " + sessid + " on submenupopup_Click() ");
                }
                // Manual resellers get their session menu rebuilt after every click; regular
                // resellers get no action.
                if(LoginManager.Instance.IsManualReseller)
                {
                    FillSessionManualMenuSection();
                }
                else if(LoginManager.Instance.IsReseller)
                {
                    
                }
            }
            catch (Exception exc)
            {
                Common.ShowException(exc);
            }
        }


        public void mailMergeSelectTemplate_Click(CommandBarButton ctrl, ref bool CancelDefaulta)
        {
            ShowSelectCampaignWindow(true);
        }

        private void ActiveSelectCampaignTemplate()
        {
            // This uses the non-short-circuit &, so both operands are evaluated. The button is
            // re-enabled only when no template is in the composer yet, and COM errors from a
            // toolbar that has gone away are ignored.
            if (btnMailMerge != null & !_isTemplateInComposer)
            {
                try
                {
                    btnMailMerge.Enabled = true;
                }
                catch { }
            }
        }
    }
}
