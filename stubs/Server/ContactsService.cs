// Stand-in for the vendor's ContactsService web service, written for this project: the
// signed-in user's contacts and contact lists (groups), adding contacts and exporting Outlook
// contacts into a list. A contact is the user's once by its address (Email1, any case).
using System;
using System.Collections.Generic;
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.ContactsService
{
    public class ContactsRecordTransport
    {
        public int Contact_ID { get; set; }
        public int ParentCompany_ID { get; set; }
        public string First_Name { get; set; }
        public string Last_Name { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public string ShortComment { get; set; }
        public string BusinessTitle { get; set; }
        public string CompanyDivision { get; set; }
        public string Allowed_IP { get; set; }
        public int Company_ID { get; set; }
        public string Company { get; set; }
        public int Type_ID { get; set; }
        public string ContactType { get; set; }
        public int Source_ID { get; set; }
        public string Source { get; set; }
        public int Status_ID { get; set; }
        public bool NotesFlg { get; set; }
        public bool FollowUpFlg { get; set; }
        public bool FailedEmailFlg { get; set; }
        public bool UnsubscribedFlg { get; set; }
        public DateTime UnsubscribeRequestDate { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        public int EnteredByUser_ID { get; set; }
        public string EnteredByUser { get; set; }
        public int GeoArea_ID { get; set; }
        public int CI_Status_ID { get; set; }
        public int ProspectValue { get; set; }
        public int ContactLevel_ID { get; set; }
        public DateTime FollowUpDate { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string City { get; set; }
        public string StateName { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Fax { get; set; }
        public string ContactNotesTxt { get; set; }
        public string ProspectValueNotesTxt { get; set; }
    }

    public class ContactGroupTransport
    {
        public int GroupContactID { get; set; }
        public string GroupName { get; set; }
    }

    public class ContactsService : ServiceProxy
    {
        public ContactsRecordTransport[] GetAllContacts(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Contacts.Where(c => c.Owner == u.Id).Select(c => c.ToTransport()).ToArray());
        }

        /// <summary>Those of the ids that are the user's contacts, in the order asked.</summary>
        public ContactsRecordTransport[] GetContactsByIDs(int loginSessionId, int[] contactIds)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => (contactIds ?? new int[0])
                .Select(id => d.Contacts.FirstOrDefault(c => c.Owner == u.Id && c.Contact_ID == id))
                .Where(c => c != null).Select(c => c.ToTransport()).ToArray());
        }

        /// <summary>The members of one of the user's lists; empty for a list that is not the user's.</summary>
        public ContactsRecordTransport[] GetContactsByGroupID(int loginSessionId, int groupContactId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                ContactListRecord list = d.ContactLists.FirstOrDefault(l => l.Owner == u.Id && l.Id == groupContactId);
                List<int> ids = list == null ? new List<int>() : ServerData.Ids(list.Contacts);
                return d.Contacts.Where(c => c.Owner == u.Id && ids.Contains(c.Contact_ID)).Select(c => c.ToTransport()).ToArray();
            });
        }

        public ContactGroupTransport[] GetAllGroupContactsList(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.ContactLists.Where(l => l.Owner == u.Id)
                .Select(l => new ContactGroupTransport { GroupContactID = l.Id, GroupName = l.Name }).ToArray());
        }

        /// <summary>
        /// Stores the contact and answers its new Contact_ID; for an address the user already has,
        /// the id of that contact. 0 when refused (unknown session, no contact, no address).
        /// </summary>
        public int AddContact(int loginSessionId, ContactsRecordTransport contact)
        {
            return AddResellerContact(loginSessionId, contact, null);
        }

        /// <summary>AddContact that also records the reseller's session ids ("1=201#510,...") with the contact.</summary>
        public int AddResellerContact(int loginSessionId, ContactsRecordTransport contact, string sessionIds)
        {
            if (contact == null || string.IsNullOrWhiteSpace(contact.Email1)) return 0;
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                ContactRecord c = d.AddContact(u, contact);
                if (!string.IsNullOrEmpty(sessionIds))
                {
                    c.SessionIds = string.Join(",", (c.SessionIds + "," + sessionIds).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct());
                }
                return c.Contact_ID;
            }, true);
        }

        /// <summary>
        /// Stores the contacts the user does not have yet (by Email1, any case) into the list
        /// groupContactId, or, when that is 0 or less, into a new list named newGroupName (the
        /// user's list of that name if there is one). Answers the contacts not stored because the
        /// user already had them; null when refused (unknown session, a list not the user's).
        /// </summary>
        public ContactsRecordTransport[] ExportContacts(int loginSessionId, ContactsRecordTransport[] contacts, int groupContactId, string newGroupName)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                ContactListRecord list = groupContactId > 0
                    ? d.ContactLists.FirstOrDefault(l => l.Owner == u.Id && l.Id == groupContactId)
                    : d.ContactLists.FirstOrDefault(l => l.Owner == u.Id && string.Equals(l.Name, (newGroupName ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                if (list == null && groupContactId > 0) return null;
                if (list == null)
                {
                    if (string.IsNullOrWhiteSpace(newGroupName)) return null;
                    list = new ContactListRecord { Id = d.ContactLists.Select(l => l.Id).DefaultIfEmpty(800).Max() + 1, Owner = u.Id, Name = newGroupName.Trim() };
                    d.ContactLists.Add(list);
                }
                var refused = new List<ContactsRecordTransport>();
                List<int> members = ServerData.Ids(list.Contacts);
                foreach (ContactsRecordTransport contact in contacts ?? new ContactsRecordTransport[0])
                {
                    if (contact == null || string.IsNullOrWhiteSpace(contact.Email1)) continue;
                    if (d.ContactByEmail(u, contact.Email1) != null)
                    {
                        refused.Add(contact);
                        continue;
                    }
                    members.Add(d.AddContact(u, contact).Contact_ID);
                }
                list.Contacts = ServerData.Join(members);
                return refused.ToArray();
            }, true);
        }

        public bool IsContactExists(int loginSessionId, string email)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.ContactByEmail(u, email) != null);
        }
    }
}
