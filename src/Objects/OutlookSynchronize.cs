/*
 * Copies contact data between the program's ContactsRecordView objects and Outlook ContactItem
 * entries. Built-in Outlook fields carry the names, address, phones, emails and notes. The other
 * values are stored as named user properties, whose Outlook type is fixed when written and checked
 * when read back. ImportContactsToAddressBook stores the ContactInfo array in a field, starts
 * ThreadImportContacts on a background thread and blocks on a modal WaitWindow. The worker asks
 * about duplicates, fetches full records through ContactsManager, writes each one into the
 * contacts folder and then closes the window through HandleWaitWindow. The fields contactInfos,
 * waitWindow and invocationException are shared by both threads on the one singleton instance, so
 * a second import started during a running one would overwrite them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using cysaLin.Exceptions;
using cysaLin.Forms;
using cysaLin.HelperClasses;
using cysaLin;

namespace cysaLin.Objects
{
    /// <summary>
    /// Lazily created singleton: Instance builds the object on first read and returns that same
    /// object afterwards.
    /// </summary>
    public class OutlookSynchronize
    {
        private static OutlookSynchronize instance;

        /// <summary>
        /// ImportContactsToAddressBook sets this before the worker starts, and ThreadImportContacts
        /// reads it. It still holds the last array after the import ends.
        /// </summary>
        private ContactInfo[] contactInfos;
        /// <summary>
        /// Shared with the worker thread. HandleWaitWindow closes this window and sets the field
        /// back to null.
        /// </summary>
        private WaitWindow waitWindow;

        /// <summary>
        /// Read after the dialog closes. A non-null value is logged, not thrown to the caller.
        /// </summary>
        private Exception invocationException;

        /// <summary>
        /// Private, so the only way to get an object is the Instance property.
        /// </summary>
        private OutlookSynchronize()
        {
        }

        public static OutlookSynchronize Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OutlookSynchronize();
                }
                return instance;
            }
        }

        /// <summary>
        /// Writes every field of the record onto the Outlook item and saves it. Built-in fields are
        /// assigned directly, and the rest go through SetUserProperty with a fixed type. The
        /// property names here must match the ones GetContactsRecordView reads, or the values come
        /// back as defaults.
        /// </summary>
        public void UpdateOutlookContact(Microsoft.Office.Interop.Outlook.ContactItem contactItem, ContactsRecordView contactRecordView)
        {
            // The three address lines are joined into the single street field. For example, "Main
            // St 5", null and "Suite 2" give "Main St 5 Suite 2". Reading back does not split the
            // street again.
            contactItem.BusinessAddressStreet = GetCombinedAddressStreet(contactRecordView);
            SetUserProperty(contactItem.UserProperties, "AllowedIP", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.Allowed_IP);
            contactItem.JobTitle = contactRecordView.BusinessTitle;
            // Stored with olNumber. GetUserPropertyInt only accepts a value that comes back as an
            // int, and otherwise returns -1.
            SetUserProperty(contactItem.UserProperties, "CIStatusID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.CI_Status_ID);
            contactItem.BusinessAddressCity = contactRecordView.City;
            SetUserProperty(contactItem.UserProperties, "CompanyID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.Company_ID);
            contactItem.CompanyName = contactRecordView.Company;
            contactItem.Department = contactRecordView.CompanyDivision;
            SetUserProperty(contactItem.UserProperties, "ContactID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.Contact_ID);
            SetUserProperty(contactItem.UserProperties, "ContactLevelID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.ContactLevel_ID);
            contactItem.Body = contactRecordView.ContactNotesTxt;
            contactItem.BusinessAddressCountry = contactRecordView.Country;
            SetUserProperty(contactItem.UserProperties, "CreateDate", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olDateTime, contactRecordView.CreateDate);
            contactItem.Email1Address = contactRecordView.Email1;
            contactItem.Email2Address = contactRecordView.Email2;
            SetUserProperty(contactItem.UserProperties, "EnteredByUserID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.EnteredByUser_ID);
            SetUserProperty(contactItem.UserProperties, "FailedEmailFlg", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olYesNo, contactRecordView.FailedEmailFlg);
            contactItem.BusinessFaxNumber = contactRecordView.Fax;
            contactItem.FirstName = contactRecordView.First_Name;
            SetUserProperty(contactItem.UserProperties, "FollowUpDate", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olDateTime, contactRecordView.FollowUpDate);
            SetUserProperty(contactItem.UserProperties, "FollowUpFlg", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olYesNo, contactRecordView.FollowUpFlg);
            SetUserProperty(contactItem.UserProperties, "GeoAreaID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.GeoArea_ID);
            contactItem.LastName = contactRecordView.Last_Name;
            // ModifyDate is saved under the name LastModificationTime, which is the name
            // GetContactsRecordView reads back first.
            SetUserProperty(contactItem.UserProperties, "LastModificationTime", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olDateTime, contactRecordView.ModifyDate);
            SetUserProperty(contactItem.UserProperties, "NotesFlg", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olYesNo, contactRecordView.NotesFlg);
            SetUserProperty(contactItem.UserProperties, "ParentCompanyID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.ParentCompany_ID);
            SetUserProperty(contactItem.UserProperties, "Password", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.Password);
            contactItem.BusinessTelephoneNumber = contactRecordView.Phone1;
            contactItem.Business2TelephoneNumber = contactRecordView.Phone2;
            SetUserProperty(contactItem.UserProperties, "Phone3", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.Phone3);
            contactItem.BusinessAddressPostalCode = contactRecordView.PostalCode;
            SetUserProperty(contactItem.UserProperties, "ProspectValue", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.ProspectValue);
            SetUserProperty(contactItem.UserProperties, "ProspectValueNotesTxt", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.ProspectValueNotesTxt);
            SetUserProperty(contactItem.UserProperties, "ShortComment", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.ShortComment);
            SetUserProperty(contactItem.UserProperties, "SourceID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.Source_ID);
            contactItem.BusinessAddressState = contactRecordView.StateName;
            SetUserProperty(contactItem.UserProperties, "StatusID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.Status_ID);
            SetUserProperty(contactItem.UserProperties, "TypeID", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olNumber, contactRecordView.Type_ID);
            SetUserProperty(contactItem.UserProperties, "ContactType", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.ContactType);
            SetUserProperty(contactItem.UserProperties, "UnsubscribedFlg", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olYesNo, contactRecordView.UnsubscribedFlg);
            SetUserProperty(contactItem.UserProperties, "UnsubscribeRequestDate", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olDateTime, contactRecordView.UnsubscribeRequestDate);
            SetUserProperty(contactItem.UserProperties, "Username", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, contactRecordView.Username);

            // Save commits both the direct fields and the user properties. Without it the changes
            // stay only on the in-memory item.
            contactItem.Save();
        }

        /// <summary>
        /// Builds a new record from the item, reversing UpdateOutlookContact. Where a user property
        /// is missing or holds another type, it uses a default: -1 for ids and numbers, false for
        /// flags, null for text, and DateTime.MinValue for optional dates.
        /// </summary>
        public ContactsRecordView GetContactsRecordView(Microsoft.Office.Interop.Outlook.ContactItem contactItem)
        {
            ContactsRecordView contactsRecordView = new ContactsRecordView();

            contactsRecordView.AddressLine1 = contactItem.BusinessAddressStreet;
            contactsRecordView.AddressLine2 = contactsRecordView.AddressLine3 = null;
            contactsRecordView.Allowed_IP = GetUserPropertyString(contactItem.UserProperties, "AllowedIP", null);
            contactsRecordView.BusinessTitle = contactItem.JobTitle;
            contactsRecordView.CI_Status_ID = GetUserPropertyInt(contactItem.UserProperties, "CIStatusID", -1);
            contactsRecordView.City = contactItem.BusinessAddressCity;
            contactsRecordView.Company_ID = GetUserPropertyInt(contactItem.UserProperties, "CompanyID", -1);
            contactsRecordView.Company = contactItem.CompanyName;
            contactsRecordView.CompanyDivision = contactItem.Department;
            contactsRecordView.Contact_ID = GetUserPropertyInt(contactItem.UserProperties, "ContactID", -1);
            contactsRecordView.ContactLevel_ID = GetUserPropertyInt(contactItem.UserProperties, "ContactLevelID", -1);
            contactsRecordView.ContactNotesTxt = contactItem.Body;
            contactsRecordView.Country = contactItem.BusinessAddressCountry;
            // With no CreateDate property, the item's own CreationTime is used instead of a fixed
            // default.
            contactsRecordView.CreateDate = GetUserPropertyDateTime(contactItem.UserProperties, "CreateDate", contactItem.CreationTime);
            contactsRecordView.Email1 = contactItem.Email1Address;
            contactsRecordView.Email2 = contactItem.Email2Address;
            contactsRecordView.EnteredByUser_ID = GetUserPropertyInt(contactItem.UserProperties, "EnteredByUserID", -1);
            contactsRecordView.FailedEmailFlg = GetUserPropertyBool(contactItem.UserProperties, "FailedEmailFlg", false);
            contactsRecordView.Fax = contactItem.BusinessFaxNumber;
            contactsRecordView.First_Name = contactItem.FirstName;
            contactsRecordView.FollowUpDate = GetUserPropertyDateTime(contactItem.UserProperties, "FollowUpDate", DateTime.MinValue);
            contactsRecordView.FollowUpFlg = GetUserPropertyBool(contactItem.UserProperties, "FollowUpFlg", false);
            contactsRecordView.GeoArea_ID = GetUserPropertyInt(contactItem.UserProperties, "GeoAreaID", -1);
            contactsRecordView.Last_Name = contactItem.LastName;
            // Falls back to the item's built-in LastModificationTime when the user property is
            // missing or not a DateTime.
            contactsRecordView.ModifyDate = GetUserPropertyDateTime(contactItem.UserProperties, "LastModificationTime", contactItem.LastModificationTime);
            contactsRecordView.NotesFlg = GetUserPropertyBool(contactItem.UserProperties, "NotesFlg", false);
            contactsRecordView.ParentCompany_ID = GetUserPropertyInt(contactItem.UserProperties, "ParentCompanyID", -1);
            contactsRecordView.Password = GetUserPropertyString(contactItem.UserProperties, "Password", null);
            contactsRecordView.Phone1 = contactItem.BusinessTelephoneNumber;
            contactsRecordView.Phone2 = contactItem.Business2TelephoneNumber;
            contactsRecordView.Phone3 = GetUserPropertyString(contactItem.UserProperties, "Phone3", null);
            contactsRecordView.PostalCode = contactItem.BusinessAddressPostalCode;
            contactsRecordView.ProspectValue = GetUserPropertyInt(contactItem.UserProperties, "ProspectValue", -1);
            contactsRecordView.ProspectValueNotesTxt = GetUserPropertyString(contactItem.UserProperties, "ProspectValueNotesTxt", null);
            contactsRecordView.ShortComment = GetUserPropertyString(contactItem.UserProperties, "ShortComment", null);
            contactsRecordView.Source_ID = GetUserPropertyInt(contactItem.UserProperties, "SourceID", -1);
            contactsRecordView.StateName = contactItem.BusinessAddressState;
            contactsRecordView.Status_ID = GetUserPropertyInt(contactItem.UserProperties, "StatusID", -1);
            contactsRecordView.Type_ID = GetUserPropertyInt(contactItem.UserProperties, "TypeID", -1);
            contactsRecordView.ContactType = GetUserPropertyString(contactItem.UserProperties, "ContactType", null);
            contactsRecordView.UnsubscribedFlg = GetUserPropertyBool(contactItem.UserProperties, "UnsubscribedFlg", false);
            contactsRecordView.UnsubscribeRequestDate = GetUserPropertyDateTime(contactItem.UserProperties, "UnsubscribeRequestDate", DateTime.MinValue);
            contactsRecordView.Username = GetUserPropertyString(contactItem.UserProperties, "Username", null);

            return contactsRecordView;
        }

        /// <summary>
        /// A reduced mapping that copies ten built-in fields and reads no user properties. Every
        /// other field keeps the value a new ContactsRecordView starts with.
        /// </summary>
        public ContactsRecordView GetContactsRecordViewForMM(Microsoft.Office.Interop.Outlook.ContactItem contactItem)
        {
            ContactsRecordView contactsRecordView = new ContactsRecordView();

            contactsRecordView.AddressLine1 = contactItem.BusinessAddressStreet;
            contactsRecordView.BusinessTitle = contactItem.JobTitle;
            contactsRecordView.City = contactItem.BusinessAddressCity;
            contactsRecordView.Company = contactItem.CompanyName;
            contactsRecordView.Country = contactItem.BusinessAddressCountry;
            contactsRecordView.Email1 = contactItem.Email1Address;
            contactsRecordView.First_Name = contactItem.FirstName;
            contactsRecordView.Last_Name = contactItem.LastName;
            contactsRecordView.Phone1 = contactItem.BusinessTelephoneNumber;
            contactsRecordView.StateName = contactItem.BusinessAddressState;

            return contactsRecordView;
        }

        /// <summary>
        /// Runs on the calling thread and blocks until the wait window closes. That happens either
        /// when the worker calls ForceCloseOK or when the dialog ends another way, such as Cancel.
        /// </summary>
        public void ImportContactsToAddressBook(ContactInfo[] contactInfos)
        {
            try
            {
                // Must be set before the thread starts, because the worker reads this field rather
                // than taking a parameter.
                this.contactInfos = contactInfos;
                // The dialog exists before the worker starts, and the worker closes it also before
                // it shows. This thread keeps its own reference, as the worker clears the field.
                WaitWindow window = waitWindow = new WaitWindow();
                window.Message = "Adding Contacts to Outlook, Please wait..";
                System.Threading.Thread thrImportContact = new System.Threading.Thread(new System.Threading.ThreadStart(this.ThreadImportContacts));
                // As a background thread, it does not keep the process alive if the application
                // exits during the import.
                thrImportContact.IsBackground = true;
                thrImportContact.Start();

                // ShowDialog blocks here. The worker closes the dialog from its finally block, so
                // this call returns even when the import fails.
                DialogResult dialogResult = window.ShowDialog();
                window.Dispose();

                // The thread is still running only when the dialog closed before the worker
                // finished, for example on Cancel. The abort is then caught and logged in the
                // worker's own handler.
                if (thrImportContact.IsAlive)
                {
                    thrImportContact.Abort();
                }

                // A Cancel result reaches the caller as CanceledByUserException, thrown only after
                // the worker has been stopped. Any other result falls through.
                if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    throw new CanceledByUserException();
                }

                if (invocationException != null)
                {
                    ApplicationLog.AddFlat(this, LogSource.Exception, "Error in WebRequest call   :  " + Common.GetFirstException(invocationException)); 
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack, so CanceledByUserException reaches the caller
                // unchanged.
                throw;
            }
        }

        /// <summary>
        /// Worker body: it chooses which contacts to import, fetches their full records and writes
        /// them to Outlook. Every exception is caught and only logged, so none escapes the thread,
        /// and the wait window is closed on every path.
        /// </summary>
        public void ThreadImportContacts()
        {

            try
            {
                // A short pause before the work; the wait window exists already, and
                // HandleWaitWindow closes it even if it is not shown yet.
                System.Threading.Thread.Sleep(200);

                // Collects Contact_ID values. An id is added when no Outlook contact has that
                // email yet, or when the user agrees to overwrite the existing one.
                ArrayList contactIDList = new ArrayList();
                Microsoft.Office.Interop.Outlook.MAPIFolder contactsFolder = OutlookConnector.GetSolvoMexContactsFolder();
                foreach (ContactInfo contactInfo in contactInfos)
                {
                    // Matching uses only the email address, and only within this one contacts
                    // folder.
                    Microsoft.Office.Interop.Outlook.ContactItem outContact = OutlookConnector.GetOutlookContact(contactsFolder, contactInfo.Email);
                    if (outContact == null)
                    {
                        contactIDList.Add(contactInfo.Contact_ID);
                    }
                    else
                    {
                        // The prompt comes from this worker thread while the wait window is open
                        // on the UI thread. Answering No leaves that contact out of the web
                        // service request.
                        if (MessageBox.Show("Contact with email address '" + contactInfo.Email + "' already exists in Address book." + "\n" + "Overwrite it?", Common.MessageBoxTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            contactIDList.Add(contactInfo.Contact_ID);
                        }
                    }
                }
                // With nothing selected, no web service call is made and the finally block just
                // closes the window.
                if (contactIDList.Count > 0)
                {
                    // CopyTo unboxes the stored ids into the int array. For example, ids 12 and 40
                    // become {12, 40}.
                    int[] contactIDs = new int[contactIDList.Count];
                    contactIDList.CopyTo(contactIDs);

                    // A null result is reported to the user as access denied, and nothing is
                    // written.
                    ContactsRecordView[] contactRecordViews = ContactsManager.GetContactsFromWebservice(contactIDs);

                    if (contactRecordViews != null)
                    {
                        for (int i = 0; i < contactRecordViews.Length; i++)
                        {
                            ContactsRecordView contactRecordView = contactRecordViews[i];
                            // The lookup is repeated using the returned Email1, which may differ
                            // from the ContactInfo email. With no match, a new contact item is
                            // created in the folder; otherwise the existing item is overwritten.
                            Microsoft.Office.Interop.Outlook.ContactItem outContact = OutlookConnector.GetOutlookContact(contactsFolder, contactRecordView.Email1);
                            if (outContact == null)
                            {
                                outContact = (Microsoft.Office.Interop.Outlook.ContactItem)contactsFolder.Items.Add(Microsoft.Office.Interop.Outlook.OlItemType.olContactItem);
                            }
                            UpdateOutlookContact(outContact, contactRecordView);

                        }


                    }
                    else
                    {
                        Common.ShowError(AddinResourceManager.GetString("msg_AccessDenied"));
                    }

                }
            }
            catch (System.Threading.ThreadAbortException taex)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in updateSignature ThreadImportContactToOutlook  :  " + Common.GetFirstException(taex)); 
            }     

            catch (Exception ex)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ThreadImportContactToOutlook call   :  " + Common.GetFirstException(ex)); 
            }
            finally
            {
                // Runs on every path, including abort, so the modal dialog is not left open by a
                // failed import.
                HandleWaitWindow();
            }
        }

        #region Private Methods

        /// <summary>
        /// Closes the wait window with an OK result and clears the shared field. It skips both when
        /// the field is null or the window is already disposed, for example after the UI thread
        /// disposed it following a cancel. Errors are logged, not thrown, because this runs inside
        /// the worker's finally block.
        /// </summary>
        private void HandleWaitWindow()
        {
            try
            {
                if (this.waitWindow != null && !this.waitWindow.IsDisposed)
                {


                    this.waitWindow.ForceCloseOK();
                    // Clearing the field makes any later call do nothing.
                    this.waitWindow = null;
                }
            }
            catch (Exception e)
            {
                ApplicationLog.AddFlat(this, LogSource.Method, "Exit threadstartMailsend().HandleWaitWindow() with Error: " + e.Message);

            }
        }

        private string GetCombinedAddressStreet(ContactsRecordView contactRecordView)
        {
            StringBuilder addressBuilder = new StringBuilder();
            if (contactRecordView.AddressLine1 != null)
            {
                addressBuilder.Append(contactRecordView.AddressLine1);
            }
            if (contactRecordView.AddressLine2 != null && contactRecordView.AddressLine2.Length > 0)
            {
                if (addressBuilder.Length > 0)
                {
                    addressBuilder.Append(" ");
                }
                addressBuilder.Append(contactRecordView.AddressLine2);
            }
            if (contactRecordView.AddressLine3 != null && contactRecordView.AddressLine3.Length > 0)
            {
                if (addressBuilder.Length > 0)
                {
                    addressBuilder.Append(" ");
                }
                addressBuilder.Append(contactRecordView.AddressLine3);
            }
            return addressBuilder.ToString();
        }

        /// <summary>
        /// Finds the named user property and reuses it if its Outlook type matches. A property of
        /// another type is deleted and added again with the requested type before the value is set.
        /// The false argument to Add keeps the property out of the folder's field list.
        /// </summary>
        private void SetUserProperty(Microsoft.Office.Interop.Outlook.UserProperties properties, string name, Microsoft.Office.Interop.Outlook.OlUserPropertyType propertyType, object value)
        {
            Microsoft.Office.Interop.Outlook.UserProperty property = properties.Find(name, Type.Missing);
            if (property != null)
            {
                if (propertyType != property.Type)
                {
                    // Deleting first avoids writing into a property of the wrong type. For
                    // example, a CompanyID that was stored as text becomes a number property.
                    property.Delete();
                    property = null;
                }
            }
            if (property == null)
            {
                property = properties.Add(name, propertyType, false, Type.Missing);
            }
            property.Value = value;
        }

        /// <summary>
        /// Returns the default when the property is missing or its value is not a string. A wrongly
        /// typed value is ignored, not converted.
        /// </summary>
        private string GetUserPropertyString(Microsoft.Office.Interop.Outlook.UserProperties properties, string name, string defaultValue)
        {
            string result = defaultValue;
            Microsoft.Office.Interop.Outlook.UserProperty property = properties.Find(name, Type.Missing);
            if (property != null)
            {
                if (property.Value is string)
                {
                    result = (string)property.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts only a value that is exactly an int. A value boxed as any other numeric type
        /// also yields the default.
        /// </summary>
        private int GetUserPropertyInt(Microsoft.Office.Interop.Outlook.UserProperties properties, string name, int defaultValue)
        {
            int result = defaultValue;
            Microsoft.Office.Interop.Outlook.UserProperty property = properties.Find(name, Type.Missing);
            if (property != null)
            {
                if (property.Value is int)
                {
                    result = (int)property.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts only a bool value. A missing property or any other type yields the default,
        /// which is false in GetContactsRecordView.
        /// </summary>
        private bool GetUserPropertyBool(Microsoft.Office.Interop.Outlook.UserProperties properties, string name, bool defaultValue)
        {
            bool result = defaultValue;
            Microsoft.Office.Interop.Outlook.UserProperty property = properties.Find(name, Type.Missing);
            if (property != null)
            {
                if (property.Value is bool)
                {
                    result = (bool)property.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts only a DateTime value. Otherwise it returns the default, which is MinValue or
        /// one of the item's own timestamps.
        /// </summary>
        private DateTime GetUserPropertyDateTime(Microsoft.Office.Interop.Outlook.UserProperties properties, string name, DateTime defaultValue)
        {
            DateTime result = defaultValue;
            Microsoft.Office.Interop.Outlook.UserProperty property = properties.Find(name, Type.Missing);
            if (property != null)
            {
                if (property.Value is DateTime)
                {
                    result = (DateTime)property.Value;
                }
            }
            return result;
        }

        #endregion
    }
}
