// Stand-in for the vendor's web services, written for this project: the records of the data
// store (the layout of seed.xml and of the working file) and the look-ups the services share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using cysaLin.ContactsService;
using cysaLin.LoginService;

namespace cysaLin.ServerStandIn
{
    [XmlRoot("ServerData")]
    public class ServerDataSet
    {
        [XmlArrayItem("Company")] public List<CompanyRecord> Companies = new List<CompanyRecord>();
        [XmlArrayItem("User")] public List<UserRecord> Users = new List<UserRecord>();
        [XmlArrayItem("LoginSession")] public List<LoginSessionRecord> LoginSessions = new List<LoginSessionRecord>();
        [XmlArrayItem("Session")] public List<SessionRecord> Sessions = new List<SessionRecord>();
        [XmlArrayItem("Template")] public List<TemplateRecord> Templates = new List<TemplateRecord>();
        [XmlArrayItem("Category")] public List<CategoryRecord> Categories = new List<CategoryRecord>();
        [XmlArrayItem("GroupCategory")] public List<GroupCategoryRecord> GroupCategories = new List<GroupCategoryRecord>();
        [XmlArrayItem("Signature")] public List<SignatureRecord> Signatures = new List<SignatureRecord>();
        [XmlArrayItem("Salutation")] public List<SalutationRecord> Salutations = new List<SalutationRecord>();
        [XmlArrayItem("Campaign")] public List<CampaignRecord> Campaigns = new List<CampaignRecord>();
        [XmlArrayItem("Contact")] public List<ContactRecord> Contacts = new List<ContactRecord>();
        [XmlArrayItem("ContactList")] public List<ContactListRecord> ContactLists = new List<ContactListRecord>();
        [XmlArrayItem("Installation")] public List<InstallationRecord> Installations = new List<InstallationRecord>();
        [XmlArrayItem("ErrorReport")] public List<ErrorReportRecord> ErrorReports = new List<ErrorReportRecord>();
        [XmlArrayItem("RejectedReport")] public List<ErrorReportRecord> RejectedReports = new List<ErrorReportRecord>();
        [XmlArrayItem("SentMail")] public List<SentMailRecord> SentMails = new List<SentMailRecord>();
        [XmlArrayItem("NewsLetter")] public List<NewsLetterRecord> NewsLetters = new List<NewsLetterRecord>();

        internal string CompanyName(int id)
        {
            CompanyRecord c = Companies.FirstOrDefault(x => x.Id == id);
            return c == null ? "" : c.Name;
        }

        internal LoginResult Result(UserRecord u, int loginSessionId, int parentCompanyId)
        {
            return new LoginResult
            {
                LoginSession_ID = loginSessionId,
                User_ID = u.Id,
                Reseller_ID = u.ResellerId,
                ResellerUser_ID = u.ResellerUserId,
                ParentCompany_ID = parentCompanyId,
                DefaultPromotion_ID = u.DefaultPromotion,
                IsInternalUser = u.Internal,
                IsReseller = u.Reseller,
                IsManualResellerNS = u.ManualReseller,
                ParentCompanyName = CompanyName(parentCompanyId)
            };
        }

        /// <summary>The companies whose content the user may use: the own one and the vendors resold.</summary>
        internal List<int> CompaniesOf(UserRecord u)
        {
            var ids = new List<int> { u.ParentCompany };
            ids.AddRange(ServerData.Ids(u.Vendors));
            return ids;
        }

        /// <summary>The session numbered so (any type or suffix) among those the user may use.</summary>
        internal SessionRecord VisibleSession(UserRecord u, int number)
        {
            List<int> companies = CompaniesOf(u);
            return Sessions.FirstOrDefault(s => s.Number == number && companies.Contains(s.Company));
        }

        internal ContactRecord ContactByEmail(UserRecord u, string email)
        {
            string e = (email ?? "").Trim();
            return Contacts.FirstOrDefault(c => c.Owner == u.Id && string.Equals((c.Email1 ?? "").Trim(), e, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Stores a copy of the contact for the user, or answers the one with its address.</summary>
        internal ContactRecord AddContact(UserRecord u, ContactsRecordTransport contact)
        {
            ContactRecord known = ContactByEmail(u, contact.Email1);
            if (known != null) return known;
            var record = new ContactRecord { Owner = u.Id };
            ContactRecord.Copy(contact, record);
            record.Email1 = contact.Email1.Trim();
            record.Contact_ID = Contacts.Select(c => c.Contact_ID).DefaultIfEmpty(5000).Max() + 1;
            record.ParentCompany_ID = u.ParentCompany;
            record.EnteredByUser_ID = u.Id;
            record.EnteredByUser = u.Username;
            record.CreateDate = record.ModifyDate = DateTime.Now;
            Contacts.Add(record);
            return record;
        }
    }

    public class CompanyRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public string Name;
        /// <summary>IsGroupCategoryActive for the company's users.</summary>
        [XmlAttribute] public bool GroupCategories;
    }

    public class UserRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public string Username;
        [XmlAttribute] public string Password;
        [XmlAttribute] public string Email;
        [XmlAttribute] public int ParentCompany;
        [XmlAttribute] public int DefaultPromotion;
        [XmlAttribute] public bool Internal;
        [XmlAttribute] public bool Reseller;
        [XmlAttribute] public bool ManualReseller;
        [XmlAttribute] public int ResellerId;
        [XmlAttribute] public int ResellerUserId;
        /// <summary>Ids of the companies whose sessions the (manual) reseller resells.</summary>
        [XmlAttribute] public string Vendors = "";
        /// <summary>Ids of the companies an internal user may pick.</summary>
        [XmlAttribute] public string Companies = "";
        [XmlAttribute] public int DefaultSignature;
        /// <summary>The banner last chosen (SaveUserLastSelectedSignature); 0 for none.</summary>
        [XmlAttribute] public int LastSelectedSignature;
    }

    public class LoginSessionRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int User;
        [XmlAttribute] public bool Open;
    }

    /// <summary>A content session of a company. Id is the Session_ID "T=N" or "T=N_type".</summary>
    public class SessionRecord
    {
        [XmlAttribute] public string Id;
        [XmlAttribute] public int Company;
        [XmlAttribute] public string Title;
        [XmlAttribute] public string Code;
        [XmlAttribute] public int Category;
        [XmlAttribute] public int Order;
        /// <summary>What OwnerPCID reads when the company's own manual reseller lists it ("", "-1" or "0").</summary>
        [XmlAttribute] public string OwnMark = "";

        /// <summary>N of "T=N_type".</summary>
        internal int Number { get { return int.Parse(Id.Split('=')[1].Split('_')[0]); } }
    }

    /// <summary>The HTML of a session number.</summary>
    public class TemplateRecord
    {
        [XmlAttribute] public int Number;
        [XmlText] public string Html;
    }

    public class CategoryRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int Option;
        [XmlAttribute] public int Company;
        [XmlAttribute] public string Name;
    }

    public class GroupCategoryRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int Company;
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Categories = "";
    }

    /// <summary>A session used by a signature banner or a campaign.</summary>
    public class SessionRefRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int Company;
        [XmlAttribute] public string Type = "full";
    }

    public class SignatureRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int User;
        [XmlAttribute] public string Name;
        public string Text;
        [XmlElement("Session")] public List<SessionRefRecord> Sessions = new List<SessionRefRecord>();
    }

    public class SalutationRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public string Text;
        /// <summary>The company whose users see it; 0 for everyone.</summary>
        [XmlAttribute] public int Company;
    }

    public class CampaignRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int User;
        [XmlAttribute] public string Title;
        [XmlAttribute] public string Subject;
        /// <summary>Ids of the user's contacts the campaign goes to.</summary>
        [XmlAttribute] public string Contacts = "";
        /// <summary>Ids of the user's contact lists the campaign goes to.</summary>
        [XmlAttribute] public string Lists = "";
        public string Body;
        [XmlElement("Session")] public List<SessionRefRecord> Sessions = new List<SessionRefRecord>();
    }

    /// <summary>A contact held for the user Owner; SessionIds are those a reseller sent with it.</summary>
    public class ContactRecord : ContactsRecordTransport
    {
        [XmlAttribute] public int Owner;
        [XmlAttribute] public string SessionIds = "";

        internal static void Copy(ContactsRecordTransport from, ContactsRecordTransport to)
        {
            foreach (var p in typeof(ContactsRecordTransport).GetProperties())
            {
                p.SetValue(to, p.GetValue(from, null), null);
            }
        }

        internal ContactsRecordTransport ToTransport()
        {
            var t = new ContactsRecordTransport();
            Copy(this, t);
            return t;
        }
    }

    public class ContactListRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int Owner;
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Contacts = "";
    }

    public class InstallationRecord
    {
        [XmlAttribute] public DateTime At;
        [XmlAttribute] public int LoginSession;
        [XmlAttribute] public int User;
        [XmlAttribute] public string Username;
        [XmlAttribute] public string AddinVersion;
        [XmlAttribute] public string OutlookVersion;
        [XmlAttribute] public string Mac;
    }

    /// <summary>An error report: the plain text, or, among the rejected ones, the input as it came.</summary>
    public class ErrorReportRecord
    {
        [XmlAttribute] public DateTime At;
        public string Text;
    }

    /// <summary>A tracked mail: its subject, recipients, the body with its [session_id]
    /// placeholders, its sessions and signature.</summary>
    public class SentMailRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public DateTime At;
        [XmlAttribute] public int User;
        [XmlAttribute] public string Subject;
        [XmlAttribute] public string To;
        [XmlAttribute] public string CC;
        [XmlAttribute] public string BCC;
        [XmlAttribute] public string Sessions;
        [XmlAttribute] public string Signatures;
        [XmlAttribute] public int SignatureId;
        public string Html;
    }

    /// <summary>A newsletter (mail-merge) mailing as SaveNewsLetterTrackingInfo recorded it.</summary>
    public class NewsLetterRecord
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public DateTime At;
        [XmlAttribute] public int User;
        [XmlAttribute] public int Campaign;
        [XmlAttribute] public bool MailMerge;
        [XmlAttribute] public int Signature;
        /// <summary>Ids of the sessions it shows, and of the contacts it goes to (0 for an address that is no contact).</summary>
        [XmlAttribute] public string Sessions = "";
        [XmlAttribute] public string Contacts = "";
        [XmlAttribute] public string To = "";
        [XmlAttribute] public string Cc = "";
        [XmlAttribute] public string Bcc = "";
        public string Subject;
        public string Html;
    }
}
