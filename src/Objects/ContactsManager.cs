using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using cysaLin.ContactsService;
using cysaLin.Exceptions;
using cysaLin.Forms;
using cysaLin.Properties;

namespace cysaLin.Objects
{
    /// <summary>
    /// The user's contacts and contact lists on the service, and the windows that move contacts
    /// between Outlook and the service.
    /// </summary>
    public class ContactsManager
    {
        private ContactsManager()
        {
        }

        /// <summary>
        /// Calls a web method of the contacts service with the user's session; null when it
        /// failed or was cancelled.
        /// </summary>
        private static object Request(string webMethodName, params object[] args)
        {
            ContactsService.ContactsService service = new ContactsService.ContactsService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_ContactsService;
            WebRequestManager request = new WebRequestManager(AddinResourceManager.GetString("title_LoadingContacts"));
            try
            {
                return request.PerformRequest(service, webMethodName, new object[] { LoginManager.Instance.LoginSession_ID }.Concat(args).ToArray());
            }
            catch (CanceledByUserException)
            {
                return null;
            }
        }

        /// <summary>
        /// Whether the user has a contact with this address on the service.
        /// </summary>
        public static bool IsContactExists(string email)
        {
            return Request("IsContactExists", email) as bool? ?? false;
        }

        public static ContactGroupTransport[] GetAllGroupContactsList()
        {
            return Request("GetAllGroupContactsList") as ContactGroupTransport[];
        }

        /// <summary>
        /// The service's records of the contacts; null when access was refused.
        /// </summary>
        public static ContactsRecordView[] GetContactsFromWebservice(int[] contactIds)
        {
            ContactsRecordTransport[] contacts = Request("GetContactsByIDs", contactIds) as ContactsRecordTransport[];
            return contacts == null ? null : contacts.Select(c => ContactsRecordViewTransportConverter.ToContactsRecordView(c)).ToArray();
        }

        /// <summary>
        /// The members of a contact list; empty when they could not be had.
        /// </summary>
        public static ContactsRecordTransport[] GetContactsByGroupID(int groupContactId)
        {
            return Request("GetContactsByGroupID", groupContactId) as ContactsRecordTransport[] ?? new ContactsRecordTransport[0];
        }

        public static bool AddContactToSolvoMex(ContactInfo contact)
        {
            object id = Request("AddContact", ToTransport(contact));
            return id != null && (int)id > 0;
        }

        /// <summary>
        /// A reseller's contact, with the sessions of the mail it came with.
        /// </summary>
        public static bool AddResellerContactToSolvoMex(ContactInfo contact, string sessionIds)
        {
            object id = Request("AddResellerContact", ToTransport(contact), sessionIds);
            return id != null && (int)id > 0;
        }

        private static ContactsRecordTransport ToTransport(ContactInfo contact)
        {
            return new ContactsRecordTransport
            {
                Contact_ID = contact.Contact_ID,
                First_Name = contact.First_Name,
                Last_Name = contact.Last_Name,
                Company = contact.Company,
                BusinessTitle = contact.Title,
                AddressLine1 = contact.Address,
                Email1 = contact.Email
            };
        }

        /// <summary>
        /// All the user's contacts on the service; empty when they could not be had.
        /// </summary>
        public static ContactsRecordTransport[] GetAllContacts()
        {
            return Request("GetAllContacts") as ContactsRecordTransport[] ?? new ContactsRecordTransport[0];
        }

        /// <summary>
        /// Toolbar Export to DM: the Outlook contacts the user ticks go into one of the user's
        /// contact lists or a new one.
        /// </summary>
        public static void ShowExportContactsWindow()
        {
            ExportOutlookContacts(true);
        }

        /// <summary>
        /// Lets the user pick Outlook contacts and verify them, then stores them on the service:
        /// into a list (toList), else one by one. Those the service already had are shown in
        /// ExportFailedContactsWindow.
        /// </summary>
        public static void ExportOutlookContacts(bool toList)
        {
            ContactsRecordView[] contacts;
            using (ViewOutllokContactWindow outlookWindow = new ViewOutllokContactWindow(new OutlookContactsCollection()))
            {
                if (outlookWindow.ShowDialog() != DialogResult.OK || outlookWindow.SelectedContacts.Length == 0)
                {
                    return;
                }
                contacts = outlookWindow.SelectedContacts;
            }

            List<ContactsRecordView> failed = new List<ContactsRecordView>();
            if (toList)
            {
                using (ExportContactsDirectVerificationWindow verificationWindow = new ExportContactsDirectVerificationWindow(contacts))
                {
                    if (verificationWindow.ShowDialog() != DialogResult.OK || verificationWindow.SelectedContacts.Length == 0)
                    {
                        return;
                    }
                    contacts = verificationWindow.SelectedContacts;
                    int groupContactId = verificationWindow.WhetherToCreateNewList ? 0 : Convert.ToInt32(verificationWindow.getGroupContactId);
                    ContactsRecordTransport[] refused = Request("ExportContacts", contacts.Select(c => ContactsRecordViewTransportConverter.ToContactsRecordTransport(c)).ToArray(), groupContactId, verificationWindow.getContactListName) as ContactsRecordTransport[];
                    if (refused == null)
                    {
                        Common.ShowError(AddinResourceManager.GetString("msg_AccessDenied"));
                        return;
                    }
                    failed.AddRange(refused.Select(c => ContactsRecordViewTransportConverter.ToContactsRecordView(c)));
                }
            }
            else
            {
                using (ExportContactsVerificationWindow verificationWindow = new ExportContactsVerificationWindow(contacts))
                {
                    if (verificationWindow.ShowDialog() != DialogResult.OK || verificationWindow.SelectedContacts.Length == 0)
                    {
                        return;
                    }
                    contacts = verificationWindow.SelectedContacts;
                }
                foreach (ContactsRecordView contact in contacts)
                {
                    if (IsContactExists(contact.Email1) || Request("AddContact", ContactsRecordViewTransportConverter.ToContactsRecordTransport(contact)) == null)
                    {
                        failed.Add(contact);
                    }
                }
            }

            Common.ShowInformation((contacts.Length - failed.Count).ToString() + " contact(s) exported to SolvoMex.");
            if (failed.Count > 0)
            {
                using (ExportFailedContactsWindow failedWindow = new ExportFailedContactsWindow(failed.ToArray()))
                {
                    failedWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Toolbar Import from DM: the service contacts the user ticks and verifies are written
        /// into Outlook's SolvoMex contacts folder.
        /// </summary>
        public static void ShowImportDMContactsWindow()
        {
            ContactInfo[] contacts;
            using (ImportDMContactsWindow importWindow = new ImportDMContactsWindow())
            {
                if (importWindow.ShowDialog() != DialogResult.OK || importWindow.SelectionAddToAB.Length == 0)
                {
                    return;
                }
                contacts = importWindow.SelectionAddToAB;
            }
            using (ImportContactsVerificationWindow verificationWindow = new ImportContactsVerificationWindow(contacts))
            {
                if (verificationWindow.ShowDialog() != DialogResult.OK || verificationWindow.SelectedContacts.Length == 0)
                {
                    return;
                }
                contacts = verificationWindow.SelectedContacts;
            }
            OutlookSynchronize.Instance.ImportContactsToAddressBook(contacts);
            Common.ShowInformation(contacts.Length.ToString() + " contact(s) added to your Address Book.");
        }
    }
}
