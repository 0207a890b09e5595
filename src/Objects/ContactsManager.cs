using System;
using cysaLin.ContactsService;

namespace cysaLin.Objects
{
    public class ContactsManager
    {
        public static ContactGroupTransport[] GetAllGroupContactsList() { throw new NotImplementedException(); }
        public static ContactsRecordView[] GetContactsFromWebservice(int[] contactIds) { throw new NotImplementedException(); }
        public static ContactsRecordTransport[] GetContactsByGroupID(int groupContactId) { throw new NotImplementedException(); }
        public static bool AddContactToSolvoMex(ContactInfo contact) { throw new NotImplementedException(); }
        public static bool AddResellerContactToSolvoMex(ContactInfo contact, string sessionIds) { throw new NotImplementedException(); }
        public static void ShowExportContactsWindow() { throw new NotImplementedException(); }
        public static void ShowImportDMContactsWindow() { throw new NotImplementedException(); }
    }
}
