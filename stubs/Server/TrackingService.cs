// Stand-in for the vendor's TrackingService web service, written for this project: the
// salutations, the tracking records of sent mails and of newsletter (mail-merge) mailings, and
// the tracking types the add-in's code uses.
using System;
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.TrackingService
{
    public class Salutation
    {
        public int Salutation_ID { get; set; }
        public string Salutation_Text { get; set; }
    }

    public class NewsLetterParameters
    {
        public string[] ContactIdList { get; set; }
        public string[] ParameterList { get; set; }
        public int imgTrackId { get; set; }
    }

    public class TemplateParameters
    {
        public int SentMail_ID { get; set; }
    }

    public class CampaignContactTrack
    {
        /// <summary>"contactId#email" entries.</summary>
        public string[] ContactList { get; set; }
        public TrackingService.CampaignTemplatesDetail CampaignTemplatesDetailInfo { get; set; }
    }

    public class TrackingService : ServiceProxy
    {
        // CampaignTemplatesDetail and NewsLetterSession are nested here: MailComposer.Sessions.cs
        // imports this namespace inside its own namespace declaration, so there "TrackingService.X"
        // names this class, not the namespace. Elsewhere write TrackingService.TrackingService.X.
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

        /// <summary>The salutations for everyone and those of the user's company.</summary>
        public Salutation[] GetSalutations(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Salutations.Where(s => s.Company == 0 || s.Company == u.ParentCompany)
                .Select(s => new Salutation { Salutation_ID = s.Id, Salutation_Text = s.Text }).ToArray());
        }

        /// <summary>Records a mail with sessions as it goes out; answers its id.</summary>
        public TemplateParameters SaveTrackingInfo(int loginSessionId, string subject, string html, string templates, string signatures,
            string to, string cc, string bcc, int signatureId, string extra)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                var mail = new SentMailRecord
                {
                    Id = d.SentMails.Count + 1, At = DateTime.Now, User = u.Id, Subject = subject, Html = html,
                    Sessions = templates, Signatures = signatures, To = to, CC = cc, BCC = bcc, SignatureId = signatureId
                };
                d.SentMails.Add(mail);
                return new TemplateParameters { SentMail_ID = mail.Id };
            }, true);
        }

        /// <summary>
        /// Records a newsletter mailing. Answers, for each address it goes to (To and the
        /// contact list's "contactId#email" entries), "contactId#email#first#last#title#address#
        /// phone#company" (0 and empty fields for an address that is no contact of the user);
        /// for each of its sessions the user may use, "sessionId#parentCompanyId#type#sentMailId";
        /// and the mailing's id for its tracking image.
        /// </summary>
        public NewsLetterParameters SaveNewsLetterTrackingInfo(int loginSessionId, CampaignContactTrack contactTrack, string subject, string html, string csvSessions, string to, string cc, string bcc, int signatureId, string extra, int campaignId, bool isMailmerge)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                var record = new NewsLetterRecord
                {
                    Id = d.NewsLetters.Select(n => n.Id).DefaultIfEmpty(0).Max() + 1, At = DateTime.Now, User = u.Id, Campaign = campaignId,
                    MailMerge = isMailmerge, Signature = signatureId, Sessions = csvSessions ?? "", To = to ?? "", Cc = cc ?? "", Bcc = bcc ?? "",
                    Subject = ServerData.XmlSafe(subject), Html = ServerData.XmlSafe(html)
                };
                string[] contacts = (to ?? "").Split(';').Concat((contactTrack.ContactList ?? new string[0]).Select(c => c.Substring(c.IndexOf('#') + 1)))
                    .Select(a => a.Trim()).Where(a => a.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(a =>
                    {
                        ContactRecord c = d.ContactByEmail(u, a);
                        return c == null ? "0#" + a + "######"
                            : string.Join("#", c.Contact_ID, c.Email1, c.First_Name, c.Last_Name, c.BusinessTitle, c.AddressLine1, c.Phone1, c.Company);
                    }).ToArray();
                NewsLetterSession[] sessions = contactTrack.CampaignTemplatesDetailInfo.Sessions ?? new NewsLetterSession[0];
                string[] parameters = ServerData.Ids(csvSessions).Distinct()
                    .Select(id => sessions.FirstOrDefault(s => s.SessionID == id))
                    .Where(s => s != null && d.VisibleSession(u, s.SessionID) != null)
                    .Select(s => string.Join("#", s.SessionID, s.ParentCompanyID, s.ParamType, record.Id)).ToArray();
                record.Contacts = string.Join(",", contacts.Select(c => c.Split('#')[0]));
                d.NewsLetters.Add(record);
                return new NewsLetterParameters { ContactIdList = contacts, ParameterList = parameters, imgTrackId = record.Id };
            }, true);
        }
    }
}
