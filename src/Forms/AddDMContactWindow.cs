/*
 * A modal WinForms dialog that lets the user check or correct first name, last name, title and
 * company for one e-mail address before they are written into a ContactInfo. On construction it
 * runs an Outlook contact lookup on a background thread, capped at three seconds, which fills the
 * text boxes and sets contactFound. When no contact is found, the constructor instead guesses
 * names from the address's local part and the company from its domain. Done validates every field,
 * copies them into the ContactInfo and closes with OK, while FormClosing refuses to close while
 * DialogResult is None. Callers read the outcome through ContactInfo and AddAllInfo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using cysaLin.Objects;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Threading;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;

namespace cysaLin.Forms
{
    /// <summary>
    /// Summary description for AddDMContact.
    /// </summary>
    public class AddDMContactWindow : cysaLin.Forms.BaseForm
    {

        #region Variables

        /// <summary>
        /// The object the dialog edits; it is set in the constructor and by the ContactInfo setter,
        /// and is written back field by field only when Done passes validation.
        /// </summary>
        private cysaLin.Objects.ContactInfo contactInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private ErrorProvider errorProvider;
        private SimpleButton btnCancel;
        private SimpleButton btnUnknownFirstName;
        private SimpleButton btnUnknownLastName;
        private SimpleButton btnUnknownCompany;
        private DevExpress.XtraEditors.TextEdit tbFirstName;
        private DevExpress.XtraEditors.TextEdit tbLastName;
        private DevExpress.XtraEditors.TextEdit tbCompany;
        private DevExpress.XtraEditors.TextEdit tbEmail;
        private DevExpress.XtraEditors.CheckEdit cbAddAll;
        private System.Windows.Forms.Label lblInfo;
        private SimpleButton btnSkip;
        private System.Windows.Forms.Button btnDone;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Copy of the address taken in the constructor before the lookup thread starts; the worker
        /// searches the Outlook folders by this value.
        /// </summary>
        private string email = string.Empty;
        /// <summary>
        /// Set by the worker only when an Outlook contact matched; the constructor reads it after
        /// joining the thread and skips its own e-mail-based guessing when it is true, even if the
        /// match gave no usable name.
        /// </summary>
        private bool contactFound = false;
        /// <summary>
        /// Placeholder used both as the caption of the Unknown buttons and as a filler value; being
        /// non-empty, it satisfies ValidateData.
        /// </summary>
        private const string UnknownValue = "Unknown";
        private DevExpress.XtraEditors.TextEdit tbTitle;
        private System.Windows.Forms.Label label5;
        private SimpleButton btnUnknownTitle;
        private WaitWindow waitWindow;
        /// <summary>
        /// Holds a non-abort failure from the worker so the constructor can log it after the join;
        /// an abort is logged in the worker but not stored here.
        /// </summary>
        private Exception invocationException;
        #endregion

        #region Constructor and Destructor

        public AddDMContactWindow(ContactInfo contactInfo, bool infoAvailable)
        {
            try
            {
                InitializeComponent();

                // Without extra info, the hidden add-all box is both disabled and unchecked, so
                // AddAllInfo reports false; otherwise it keeps the designer's checked default and
                // reports true.
                if (!infoAvailable)
                {
                    this.cbAddAll.Enabled = this.cbAddAll.Checked = false;
                }

                this.contactInfo = contactInfo;

                email = contactInfo.Email;
                contactInfo.Email = email;
                this.tbEmail.Text = email;
                #region Find contact from defaults Outlook.GetDefaultFolder(OlDefaultFolders.olFolderContacts)
                try
                {

                    // The lookup runs on its own thread so a stalled Outlook call can be cut off
                    // by the timed join below; as a background thread it also cannot keep the
                    // process alive.
                    Thread SolvoMexThread = new Thread(new ThreadStart(ThreadStartGetContactInfo));
                    SolvoMexThread.IsBackground = true;
                    SolvoMexThread.Start();
                    // Waits at most 3000 ms for the address-book lookup so the dialog cannot hang
                    // on it; a lookup still running then is aborted, and waited for so that it
                    // writes nothing once the constructor goes on.
                    SolvoMexThread.Join(3000);
                    if (SolvoMexThread.IsAlive)
                    {
                        SolvoMexThread.Abort();
                        SolvoMexThread.Join();
                    }
                    // Only failures from the worker's general catch reach this check, since the
                    // abort handler does not store its exception.
                    if (invocationException != null)
                    {
                        ApplicationLog.AddFlat(this, LogSource.Exception, @"Error AddDMContact AddDMContact Thread method start  :  " + Common.GetFirstException(invocationException)?.ToString());
                    }
                }
                catch
                {
                }
            #endregion
            if (!contactFound)
            {
                ContactInfo = contactInfo;
                string[] emailParts = Common.ToCapitalFirstLetter(contactInfo.Email).Split('@');
                string localPart = emailParts[0];
                if (localPart.Contains("."))
                {
                    string[] nameParts = localPart.Split('.');
                    if (nameParts.Length > 0)
                    {
                        tbFirstName.Text = nameParts[0];
                        if (nameParts.Length > 1)
                        {
                            tbLastName.Text = nameParts[1];
                        }
                        else
                        {
                            tbLastName.Text = " ";
                        }
                    }
                    else
                    {
                        tbFirstName.Text = UnknownValue;
                        tbLastName.Text = UnknownValue;
                    }
                }
                else if (localPart.Contains("_"))
                {
                    string[] nameParts = localPart.Split('_');
                    if (nameParts.Length > 0)
                    {
                        tbFirstName.Text = nameParts[0];
                        if (nameParts.Length > 1)
                        {
                            tbLastName.Text = nameParts[1];
                        }
                        else
                        {
                            tbLastName.Text = " ";
                        }
                    }
                    else
                    {
                        tbFirstName.Text = UnknownValue;
                        tbLastName.Text = UnknownValue;
                    }

                }
                // An address without '@' leaves emailParts with one element, so this index throws;
                // the outer catch logs it, and the boxes keep what was already set.
                string[] domainParts = emailParts[1].Split('.');
                if (domainParts.Length > 0)
                {
                    tbCompany.Text = domainParts[0];
                }
                else
                {
                    tbCompany.Text = UnknownValue;
                }
            }

            }
            catch (Exception e)
            {
                // Any failure in setup or parsing is logged and swallowed, so the dialog still
                // opens with whatever fields were filled.
                ApplicationLog.AddFlat(this, LogSource.Exception, "error at adddmcontact window " + AddinResourceManager.GetString("msg_AddContactToDB") + " Message:" + e.Message);
            }
        }

        /// <summary>
        /// Worker body that searches Outlook for a contact with the stored address and fills the
        /// company and name boxes from it. The constructor waits for it in Join, so its writes to
        /// the text boxes and flags are in place once Join returns.
        /// </summary>
        private void ThreadStartGetContactInfo()
        {
            #region Adding
            
            #region TRY
            try
            {
                // This pause counts against the constructor's 3000 ms limit.
                Thread.Sleep(100);
                Outlook.Application outlook = new Outlook.Application();

                var olFolderContacts = outlook.Session.GetDefaultFolder(
                    Outlook.OlDefaultFolders.olFolderContacts);

                Outlook.ContactItem contact = null;

                // An empty default contacts folder has no match, and the other folders are
                // searched next.
                if (olFolderContacts != null)
                {
                    // The default contacts folder is searched first, then "Suggested Contacts"
                    // under the default store's root, then each folder from
                    // OutlookConnector.GetContactFolders; each later source is tried only while no
                    // match is held.
                    contact = Common.FindFromContactFolder(olFolderContacts, email);

                    if (contact == null)
                    {
                        //Suggested Contacts code
                        var rootFolders = outlook.GetNamespace("MAPI").DefaultStore.GetRootFolder().Folders;
                        if (Common.CheckIfFolderExists(rootFolders, "Suggested Contacts"))
                        {
                            contact = Common.FindFromContactFolder(rootFolders["Suggested Contacts"], email);
                        }
                    }

                    if (contact == null)
                    {
                        var contactFolders = OutlookConnector.GetContactFolders();
                        if (contactFolders.Length > 0)
                        {
                            // The loop visits every folder but skips the search once a match is
                            // held, so the first folder with a match wins.
                            for (int i = 0; i < contactFolders.Length; i++)
                            {
                                if (contact == null)
                                {
                                    contact = Common.FindFromContactFolder(contactFolders[i], email);
                                }
                            }
                        }
                    }
                    // The company comes from the contact's CompanyName if set, else from the first
                    // label of the address's domain; names come from FullName only when it trims
                    // to non-empty.
                    if (contact != null)
                    {
                        if (contact.FullName != null)
                        {
                            string contactName = Convert.ToString(contact.FullName).Trim();

                            if (contactName != "")
                            {
                                #region TRY2
                                try
                                {
                                    if (!string.IsNullOrEmpty(contact.CompanyName))
                                    {
                                        tbCompany.Text = Common.ToCapitalFirstLetter(contact.CompanyName);
                                    }
                                    else
                                    {
                                        string[] domainParts = Common.ToCapitalFirstLetter(contactInfo.Email).Split('@')[1].Split('.');
                                        if (domainParts.Length > 0)
                                        {
                                            tbCompany.Text = domainParts[0].Trim();
                                        }
                                        else
                                        {
                                            tbCompany.Text = UnknownValue;
                                        }
                                    }
                                    // A comma followed by a space marks a "Last, First" name: for
                                    // "Smith, John", splitting on ',' gives "Smith" and " John",
                                    // so after trimming the first name is "John" and the last name
                                    // "Smith".
                                    if (contactName.Contains(", "))
                                    {
                                        contactName = Common.ToCapitalFirstLetter(contactName);
                                        string[] nameParts = contactName.Split(',');
                                        if (nameParts[0] != null)
                                        {
                                            tbFirstName.Text = nameParts[1].Trim();
                                        }
                                        if (nameParts.Length > 1)
                                        {
                                            tbLastName.Text = nameParts[0].Trim();
                                        }
                                        else
                                        {
                                            tbLastName.Text = "";
                                        }
                                    }
                                    else
                                    {
                                        contactName = Common.ToCapitalFirstLetter(contactName);
                                        // Otherwise the name is split on single spaces and only
                                        // the first two parts are used: "Mary Ann Smith" gives
                                        // first name "Mary" and last name "Ann".
                                        string[] nameParts = contactName.Split(' ');
                                        if (nameParts[0] != null)
                                        {
                                            tbFirstName.Text = nameParts[0].Trim();
                                        }
                                        if (nameParts.Length > 1)
                                        {
                                            tbLastName.Text = nameParts[1].Trim();
                                        }
                                        else
                                        {
                                            tbLastName.Text = "";
                                        }
                                    }
                                }
                                #endregion
                                catch (Exception ex) 
                                {
                                    // contactFound is still set after this catch, so a failure
                                    // while filling the boxes does not make the constructor fall
                                    // back to parsing the address.
                                    invocationException = ex;
                                    ApplicationLog.AddFlat(this, LogSource.Exception, @"Error in AddDMContact ThreadGetContactInfo   :  " + Common.GetFirstException(invocationException)?.ToString());
                                }

                            }
                            else
                            {
                                string[] domainParts = Common.ToCapitalFirstLetter(contactInfo.Email).Split('@')[1].Split('.');
                                if (domainParts.Length > 0)
                                {
                                    tbCompany.Text = domainParts[0];
                                }
                                else
                                {
                                    tbCompany.Text = UnknownValue;
                                }
                            }
                        }
                        else
                        {
                            string[] domainParts = Common.ToCapitalFirstLetter(contactInfo.Email).Split('@')[1].Split('.');
                            if (domainParts.Length > 0)
                            {
                                tbCompany.Text = domainParts[0];
                            }
                            else
                            {
                                tbCompany.Text = UnknownValue;
                            }
                        }
                        // Set for any match, including one without a full name, where only the
                        // company was filled.
                        contactFound = true;
                    }
                }
            }
            #endregion
            #region CATCH
            catch (ThreadAbortException abortException)
            {
                // Reached when the constructor aborts the thread after 3000 ms; the exception is
                // logged but not stored in invocationException.
                ApplicationLog.AddFlat(this, LogSource.Exception, @"Error in AddDMContact ThreadGetContactInfo :  " + Common.GetFirstException(abortException)?.ToString());
            }
            catch (Exception ex)
            {
                invocationException = ex;
                ApplicationLog.AddFlat(this, LogSource.Exception, @"Error in AddDMContact ThreadGetContactInfo   :  " + Common.GetFirstException(invocationException)?.ToString());
            }
            #endregion
            #region FINALLY
            finally
            {
                // Runs on success, failure and abort alike.
                HandleWaitWindow();
            }
            #endregion
            #endregion
        }
        #endregion

        #region Methods
        /// <summary>
        /// Closes the wait window if it is still shown, and clears the reference only in that case.
        /// The exit is logged whenever a reference exists, and errors while closing are logged
        /// instead of thrown, so the worker's finally cannot raise.
        /// </summary>
        private void HandleWaitWindow()
        {
            try
            {
                if (waitWindow != null)
                {
                    if (!waitWindow.IsDisposed && waitWindow.Visible)
                    {
                        waitWindow.ForceCloseOK();
                        waitWindow = null;
                    }
                    ApplicationLog.AddFlat(this,LogSource.Method, "Exit AddDMContact HandelWindow ");
                }
            }
            catch (Exception ex)
            {
                ApplicationLog.AddFlat(this, LogSource.Method, "Exit AddDMContact HandelWindow with Error: " + ex.Message);
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        } 
        #endregion

        #region ViewDesigner Generated Code
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnknownFirstName = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnknownLastName = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnknownCompany = new DevExpress.XtraEditors.SimpleButton();
            this.tbFirstName = new DevExpress.XtraEditors.TextEdit();
            this.tbLastName = new DevExpress.XtraEditors.TextEdit();
            this.tbCompany = new DevExpress.XtraEditors.TextEdit();
            this.tbEmail = new DevExpress.XtraEditors.TextEdit();
            this.cbAddAll = new DevExpress.XtraEditors.CheckEdit();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnSkip = new DevExpress.XtraEditors.SimpleButton();
            this.btnDone = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.tbTitle = new DevExpress.XtraEditors.TextEdit();
            this.btnUnknownTitle = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbFirstName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLastName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCompany.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAddAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbTitle.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "First name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(304, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "Last name:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 24);
            this.label3.TabIndex = 1;
            this.label3.Text = "Company:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 99);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 25);
            this.label4.TabIndex = 1;
            this.label4.Text = "E-mail address:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(249, 171);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnUnknownFirstName
            // 
            this.btnUnknownFirstName.Location = new System.Drawing.Point(216, 9);
            this.btnUnknownFirstName.Name = "btnUnknownFirstName";
            this.btnUnknownFirstName.Size = new System.Drawing.Size(75, 23);
            this.btnUnknownFirstName.TabIndex = 6;
            this.btnUnknownFirstName.Text = UnknownValue;
            this.btnUnknownFirstName.Click += new System.EventHandler(this.btnUnknownFirstName_Click);
            // 
            // btnUnknownLastName
            // 
            this.btnUnknownLastName.Location = new System.Drawing.Point(488, 9);
            this.btnUnknownLastName.Name = "btnUnknownLastName";
            this.btnUnknownLastName.Size = new System.Drawing.Size(75, 23);
            this.btnUnknownLastName.TabIndex = 7;
            this.btnUnknownLastName.Text = UnknownValue;
            this.btnUnknownLastName.Click += new System.EventHandler(this.btnUnknownLastName_Click);
            // 
            // btnUnknownCompany
            // 
            this.btnUnknownCompany.Location = new System.Drawing.Point(368, 68);
            this.btnUnknownCompany.Name = "btnUnknownCompany";
            this.btnUnknownCompany.Size = new System.Drawing.Size(75, 23);
            this.btnUnknownCompany.TabIndex = 8;
            this.btnUnknownCompany.Text = UnknownValue;
            this.btnUnknownCompany.Click += new System.EventHandler(this.btnUnknownCompany_Click);
            // 
            // tbFirstName
            // 
            this.tbFirstName.Location = new System.Drawing.Point(96, 10);
            this.tbFirstName.Name = "tbFirstName";
            this.tbFirstName.Size = new System.Drawing.Size(100, 20);
            this.tbFirstName.TabIndex = 0;
            // 
            // tbLastName
            // 
            this.tbLastName.Location = new System.Drawing.Point(368, 10);
            this.tbLastName.Name = "tbLastName";
            this.tbLastName.Size = new System.Drawing.Size(100, 20);
            this.tbLastName.TabIndex = 1;
            // 
            // tbCompany
            // 
            this.tbCompany.Location = new System.Drawing.Point(96, 69);
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.Size = new System.Drawing.Size(256, 20);
            this.tbCompany.TabIndex = 3;
            // 
            // tbEmail
            // 
            this.tbEmail.Location = new System.Drawing.Point(96, 101);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Properties.ReadOnly = true;
            this.tbEmail.Size = new System.Drawing.Size(256, 20);
            this.tbEmail.TabIndex = 9;
            // 
            // cbAddAll
            // 
            this.cbAddAll.EditValue = true;
            this.cbAddAll.Location = new System.Drawing.Point(1, 196);
            this.cbAddAll.Name = "cbAddAll";
            this.cbAddAll.Properties.Caption = "Add all available contact info from Outlook";
            this.cbAddAll.Size = new System.Drawing.Size(232, 17);
            this.cbAddAll.TabIndex = 10;
            this.cbAddAll.ToolTip = "Add all available contact information from Address book entry to SolvoMex database";
            this.cbAddAll.Visible = false;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(13, 143);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(218, 13);
            this.lblInfo.TabIndex = 11;
            this.lblInfo.Text = "Check data for accuracy, correct as needed";
            // 
            // btnSkip
            // 
            this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnSkip.Location = new System.Drawing.Point(373, 171);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(75, 23);
            this.btnSkip.TabIndex = 6;
            this.btnSkip.Text = "&Skip";
            this.btnSkip.ToolTip = "Reporting will still occur based on the email address, don\'t worry!";
            // 
            // btnDone
            // 
            this.btnDone.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDone.Location = new System.Drawing.Point(132, 171);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(70, 23);
            this.btnDone.TabIndex = 4;
            this.btnDone.Text = "&Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Title:";
            // 
            // tbTitle
            // 
            this.tbTitle.Location = new System.Drawing.Point(96, 40);
            this.tbTitle.Name = "tbTitle";
            this.tbTitle.Size = new System.Drawing.Size(256, 20);
            this.tbTitle.TabIndex = 2;
            // 
            // btnUnknownTitle
            // 
            this.btnUnknownTitle.Location = new System.Drawing.Point(368, 40);
            this.btnUnknownTitle.Name = "btnUnknownTitle";
            this.btnUnknownTitle.Size = new System.Drawing.Size(75, 23);
            this.btnUnknownTitle.TabIndex = 14;
            this.btnUnknownTitle.Text = UnknownValue;
            this.btnUnknownTitle.Click += new System.EventHandler(this.btnUnknownTitle_Click);
            // 
            // AddDMContactWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(578, 205);
            this.Controls.Add(this.btnUnknownTitle);
            this.Controls.Add(this.tbTitle);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.cbAddAll);
            this.Controls.Add(this.tbFirstName);
            this.Controls.Add(this.btnUnknownFirstName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnUnknownLastName);
            this.Controls.Add(this.btnUnknownCompany);
            this.Controls.Add(this.tbLastName);
            this.Controls.Add(this.tbCompany);
            this.Controls.Add(this.tbEmail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style =  DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddDMContactWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Check data for accuracy, correct as needed, then click “Done”";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddDMContactWindow_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbFirstName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLastName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCompany.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAddAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbTitle.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        #region Validation

        /// <summary>
        /// Checks all five fields without stopping at the first failure, so each invalid box gets
        /// its error icon and each valid one has its icon cleared with null in the same pass. Title
        /// is never prefilled, so the user must type one or press its Unknown button.
        /// </summary>
        private bool ValidateData()
        {
            bool result = true;

            if (this.tbFirstName.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(this.tbFirstName, AddinResourceManager.GetString("msg_EmptyFirstName"));
                result = false;
            }
            else
                this.errorProvider.SetError(this.tbFirstName, null);

            if (this.tbLastName.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(this.tbLastName, AddinResourceManager.GetString("msg_EmptyLastName"));
                result = false;
            }
            else
                this.errorProvider.SetError(this.tbLastName, null);

            if (this.tbCompany.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(this.tbCompany, AddinResourceManager.GetString("msg_EmptyCompany"));
                result = false;
            }
            else
                this.errorProvider.SetError(this.tbCompany, null);

            if (this.tbTitle.Text.Trim().Length == 0)
            {
                this.errorProvider.SetError(this.tbTitle, AddinResourceManager.GetString("msg_EmptyTitle"));
                result = false;
            }
            else
                this.errorProvider.SetError(this.tbTitle, null);


            // The e-mail box is read-only, so this check depends only on the address the dialog
            // was given.
            if (!Common.ValidateEmail(this.tbEmail.Text))
            {
                this.errorProvider.SetError(this.tbEmail, AddinResourceManager.GetString("msg_InvalidEmail"));
                result = false;
            }
            else
                this.errorProvider.SetError(this.tbEmail, null);

            // Leaving DialogResult at None makes the FormClosing handler keep the form open.
            if (!result)
                this.DialogResult = DialogResult.None;

            return result;
        }

        #endregion

        #region UI Event Handling

        /// <summary>
        /// Done has DialogResult None in the designer, so a click closes the dialog only when this
        /// handler sets OK after validation; the untrimmed text is copied into the held ContactInfo
        /// before that.
        /// </summary>
        private void btnDone_Click(object sender, System.EventArgs e)
        {
            if (ValidateData())
            {
                contactInfo.First_Name = this.tbFirstName.Text;
                contactInfo.Last_Name = this.tbLastName.Text;
                contactInfo.Company = this.tbCompany.Text;
                contactInfo.Email = this.tbEmail.Text;
                contactInfo.Title = this.tbTitle.Text;
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The placeholder passes the empty-field check in ValidateData.
        /// </summary>
        private void btnUnknownFirstName_Click(object sender, System.EventArgs e)
        {
            this.tbFirstName.Text = UnknownValue;
        }

        private void btnUnknownLastName_Click(object sender, System.EventArgs e)
        {
            this.tbLastName.Text = UnknownValue;
        }

        private void btnUnknownCompany_Click(object sender, System.EventArgs e)
        {
            this.tbCompany.Text = UnknownValue;
        }

        #endregion

        #region Properties

        public ContactInfo ContactInfo
        {
            get
            {
                return contactInfo;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ContactInfo");
                contactInfo = value;
                this.tbFirstName.Text = contactInfo.First_Name;
                if (!string.IsNullOrEmpty(contactInfo.Last_Name))
                {
                    this.tbLastName.Text = contactInfo.Last_Name;
                }
                else
                {
                    this.tbLastName.Text = Common.ToCapitalFirstLetter(contactInfo.Email.Split('@')[0].Remove(0, 1));
                }
                this.tbCompany.Text = contactInfo.Company;
                this.tbEmail.Text = contactInfo.Email;
            }
        }

        /// <summary>
        /// The checkbox is never shown, so this reflects only the designer's checked default or the
        /// constructor's unchecking when no info is available.
        /// </summary>
        public bool AddAllInfo
        {
            get
            {
                return this.cbAddAll.Checked;
            }
        }
        #endregion

        private void btnUnknownTitle_Click(object sender, EventArgs e)
        {
            this.tbTitle.Text = UnknownValue;
        }

        /// <summary>
        /// Closing is refused while DialogResult is None, as after a failed Done; Cancel (also
        /// reached with Escape through CancelButton) sets Cancel, Skip sets Yes, and Done sets OK.
        /// </summary>
        private void AddDMContactWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.None)
            {
                e.Cancel = true; // Cancel only if cancel button is not clicked
            }
        }
    }
}
