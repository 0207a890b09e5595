// Stand-in for the vendor's TrackingService web service, written for this project: the
// salutations, the tracking records of sent mails, and the tracking types the add-in's code uses.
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
        // CampaignTemplatesDetail and NewsLetterSession are nested here: MailComposer.2.cs imports
        // this namespace inside its own namespace declaration, so there "TrackingService.X" names
        // this class, not the namespace. Elsewhere write TrackingService.TrackingService.X.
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
    }
}
