// Stand-in for the vendor's CampaignTemplateService web service, written for this project:
// the signed-in user's e-mail campaigns with the contacts (and contact-list members) each goes to.
using System.Collections.Generic;
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.CampaignTemplateService
{
    public class NewsLetterSession
    {
        public int SessionID { get; set; }
        public int ParentCompanyID { get; set; }
        public string ParamType { get; set; }
    }

    public class CampaignTemplatesDetail
    {
        public int CampaignTemplateID { get; set; }
        public string CampaignTemplateTitle { get; set; }
        public string CampaignTemplateSubject { get; set; }
        public string CampaignTemplateBody { get; set; }
        public NewsLetterSession[] Sessions { get; set; }
    }

    /// <summary>One recipient of a campaign; GroupContactID/GroupName name the list it came through (0/"" for none).</summary>
    public class ContactList
    {
        public int Contact_ID { get; set; }
        public string First_Name { get; set; }
        public string Last_Name { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public int GroupContactID { get; set; }
        public string GroupName { get; set; }
    }

    public class CampaignTemptaeWithContacts
    {
        public int CampaignTemplateID { get; set; }
        public string CampaignTemplateTitle { get; set; }
        public CampaignTemplatesDetail Template { get; set; }
        public ContactList[] ContactList { get; set; }
    }

    public class CampaignTemplateService : ServiceProxy
    {
        public CampaignTemptaeWithContacts[] GetEmailCampaignList(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Campaigns.Where(c => c.User == u.Id).Select(c =>
            {
                var contacts = new List<ContactList>();
                foreach (int id in ServerData.Ids(c.Contacts))
                {
                    AddEntry(d, u, contacts, id, null);
                }
                foreach (ContactListRecord list in d.ContactLists.Where(l => l.Owner == u.Id && ServerData.Ids(c.Lists).Contains(l.Id)))
                {
                    foreach (int id in ServerData.Ids(list.Contacts))
                    {
                        AddEntry(d, u, contacts, id, list);
                    }
                }
                return new CampaignTemptaeWithContacts
                {
                    CampaignTemplateID = c.Id,
                    CampaignTemplateTitle = c.Title ?? "",
                    ContactList = contacts.ToArray(),
                    Template = new CampaignTemplatesDetail
                    {
                        CampaignTemplateID = c.Id,
                        CampaignTemplateTitle = c.Title ?? "",
                        CampaignTemplateSubject = c.Subject ?? "",
                        CampaignTemplateBody = c.Body ?? "",
                        Sessions = c.Sessions.Select(s => new NewsLetterSession { SessionID = s.Id, ParentCompanyID = s.Company, ParamType = s.Type }).ToArray()
                    }
                };
            }).ToArray());
        }

        private static void AddEntry(ServerDataSet d, UserRecord u, List<ContactList> entries, int contactId, ContactListRecord list)
        {
            ContactRecord c = d.Contacts.FirstOrDefault(x => x.Owner == u.Id && x.Contact_ID == contactId);
            if (c == null) return;
            entries.Add(new ContactList
            {
                Contact_ID = c.Contact_ID,
                First_Name = c.First_Name,
                Last_Name = c.Last_Name,
                Email = c.Email1,
                Title = c.BusinessTitle,
                Company = c.Company,
                Address = c.AddressLine1,
                Phone = c.Phone1,
                GroupContactID = list == null ? 0 : list.Id,
                GroupName = list == null ? "" : list.Name
            });
        }
    }
}
