using System;
using System.Linq;
using cysaLin.ContactsService;
using cysaLin.Exceptions;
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

        public static void ShowExportContactsWindow()
        {
            throw new NotImplementedException();
        }

        public static void ShowImportDMContactsWindow()
        {
            throw new NotImplementedException();
        }
    }
}
