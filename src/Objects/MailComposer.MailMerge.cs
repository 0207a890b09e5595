using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using cysaLin.CampaignTemplateService;
using cysaLin.Exceptions;
using cysaLin.Forms;

namespace cysaLin.Objects
{
    /// <summary>
    /// Mail merge: a campaign chosen in SelectCampaign goes into the mail with the contacts it
    /// goes to; on send each contact gets a copy of its own (MailComposer.Recipients.cs).
    /// </summary>
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// A session's place in a campaign body: "[session_101]".
        /// </summary>
        private static readonly Regex NewsLetterSessionPlace = new Regex(@"\[session_(\d+)\]");

        private static readonly Regex TemplateMarkers = new Regex(@"<!--SolvoMexTemplate:\d+(:start|:end)?-->");

        private static readonly Regex BodyEnd = new Regex("</body>", RegexOptions.IgnoreCase);

        /// <summary>
        /// A preview link (of a banner or a campaign session) with its encrypted parameters.
        /// </summary>
        private static readonly Regex PreviewLink = new Regex("href=\"[^\"]*/detect\\.aspx\\?params=(\\d+)[^\"]*\"", RegexOptions.IgnoreCase);

        private void ShowSelectCampaignWindow(bool show)
        {
            try
            {
                odmmenuexe = true;
                SelectCampaign window = new SelectCampaign();
                SelectcampaignWindow = window;
                window.TemplateSelect += new EventHandler<ItemSelectedEventArgs<EmailCampaignSelected>>(selectEmailCampaignWindow_TemplateSelect);
                window.DialogClose += new DialogCloseEventHandler(SelectEmailCampaignWindow_DialogClose);
                if (show)
                {
                    window.ShowDialog();
                    window.Dispose();
                }
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// Worker of SelectEmailCampaignWindow_DialogClose: the chosen campaign's body into the
        /// mail (its sessions as previews, its merge fields as they are), its contacts and
        /// contact lists as the recipients, and what the send reads. A campaign chosen again
        /// replaces the earlier one.
        /// </summary>
        private void ManageEmailCampaign()
        {
            try
            {
                // The short delay gives ShowDialog time to show the wait window that the finally
                // block closes.
                Thread.Sleep(200);
                CampaignTemplatesDetail campaign = tempSelectedCampaignTemplateWithContacts.Template;
                HtmlParser body = new HtmlParser(mailItem.HTMLBody);
                addedMailmergeTemplateList.ForEach(earlier => body.RemoveTemplate(earlier.TemplateMarker));
                WriteinInspector(body.GetSource());
                NewsLetterManager.NewsLetterBody = NewsLetterWithSessions(campaign.CampaignTemplateBody, id => BuildPreviewNewsLetterURI(id));
                SetHtml(null);
                campaignTemplatesselected = campaign;
                addedMailmergeTemplateList.Clear();
                addedMailmergeTemplateList.Add(new MailMergeTemplateDetail
                {
                    NewsLetterId = campaign.CampaignTemplateID,
                    TemplateMarker = addedTemplates[addedTemplates.Count - 1].TemplateMarker,
                    Title = campaign.CampaignTemplateTitle,
                    PreviewHTML = NewsLetterManager.NewsLetterBody
                });
                // A contact list stands in the mail as "<name>@GroupContacts<id>", which the send
                // expands to its members.
                mailItem.To = string.Join(";", finalNodeSelectedMailmergeContact.Select(c => c.Email)
                    .Concat(finalNodeSelectedMailmergeGroupContact.Select(g => Regex.Replace(g.GroupName, "[^A-Za-z0-9]", "") + "@GroupContacts" + g.GroupContactID)));
                _isNewsLetterInComposer = true;
                MailComposerConfigration configration = Config.MailComposerConfigrationList.Find(i => i.MailComposerGuid == this.ComposerGuid);
                if (configration != null)
                {
                    configration.IsNewsLetterInComposer = true;
                }
            }
            catch (ThreadAbortException exThread)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ManageEmailCampaign ThreadAbortException  :  " + Common.GetFirstException(exThread));
            }
            catch (Exception ex)
            {
                invocationException = ex;
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ManageEmailCampaign call   :  " + Common.GetFirstException(invocationException));
            }
            finally
            {
                HandleWaitWindow();
            }
        }

        /// <summary>
        /// True when there is a campaign to send: given an address, when it is one; given none,
        /// when the mail has a campaign and recipients.
        /// </summary>
        private bool ValidateEmailForMailMerge(string email)
        {
            if (!string.IsNullOrEmpty(email))
            {
                return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+$");
            }
            return mailItem != null && campaignTemplatesselected != null && mailItem.Recipients.Count > 0;
        }

        /// <summary>
        /// The campaign body with tracked links: each "[session_N]" becomes session N's template
        /// and each preview link of session N becomes a "/detector_here" link, for the sessions
        /// the service gave parameters ("sessionId#parentCompanyId#type#sentMailId"). A session
        /// without parameters keeps (or gets) its "/detect.aspx" preview link, so the copy is
        /// not sent. In a mail merge the contact in the links is the [CONTACT_ID] merge field,
        /// else contactId. The tracking image of imgTrackId goes at the end of the body.
        /// </summary>
        private string RealNewsLetterSessionResolver(int contactId, string html, int templateId, int signatureId, string[] parameterList, int imgTrackId, bool isMailMerge, bool isPreview)
        {
            string cid = isMailMerge ? "[CONTACT_ID]" : contactId.ToString();
            string port = Common.Port != "80" ? ":" + Common.Port : string.Empty;
            Dictionary<string, string> links = new Dictionary<string, string>();
            foreach (string parameter in parameterList ?? new string[0])
            {
                string[] p = parameter.Split('#');
                links[p[0]] = "http://www.mailpreview.example" + port + "/mailHandler/detector_here?params="
                    + Common.Encrypt("pcid=" + p[1] + "&uid=" + LoginManager.Instance.User_ID + "&promotion_id=" + LoginManager.Instance.DefaultPromotion_ID + "&sessID=" + p[0] + "&sentMailId=" + p[3])
                    + "&cid=" + cid + "&sessType=" + p[2];
            }
            html = NewsLetterWithSessions(html, id => links.ContainsKey(id.ToString()) ? links[id.ToString()] : BuildPreviewNewsLetterURI(id));
            html = PreviewLink.Replace(html, m =>
            {
                Match session = Regex.Match(Common.Decrypt(m.Groups[1].Value), @"sessID=(\d+)");
                return session.Success && links.ContainsKey(session.Groups[1].Value) ? "href=\"" + links[session.Groups[1].Value] + "\"" : m.Value;
            });
            if (imgTrackId > 0)
            {
                string image = "<img src=\"http://www.mailpreview.example" + port + "/mailHandler/detector_here?imgTrackId=" + imgTrackId + "&cid=" + cid + "\" width=\"1\" height=\"1\" />";
                html = BodyEnd.IsMatch(html) ? BodyEnd.Replace(html, image + "</body>", 1) : html + image;
            }
            // Without the template markers: the body as sent.
            return TemplateMarkers.Replace(html, string.Empty);
        }

        /// <summary>
        /// The body merged with the data of the contact whose address it is, from the service's
        /// "contactId#email#first#last#title#address#phone#company" entries; an address without
        /// an entry gets empty fields.
        /// </summary>
        private string GetMailMergeBody(string email, string html, List<string> contactIds)
        {
            string[] contact = contactIds.Select(c => c.Split('#')).FirstOrDefault(c => c.Length > 1 && string.Equals(c[1], email, StringComparison.OrdinalIgnoreCase)) ?? new string[0];
            Func<int, string> field = i => i < contact.Length ? contact[i] : string.Empty;
            int contactId = 0;
            int.TryParse(field(0), out contactId);
            return GetMailMergeBody(email, field(2), field(3), field(4), field(5), field(6), field(7), contactId, html);
        }

        /// <summary>
        /// The merge fields [FIRST_NAME], [LAST_NAME], [BUSINESSTITLE], [ADDRESSLINE1], [PHONE1],
        /// [COMPANY] and [CONTACT_ID] (in tracked links) filled with the contact's data.
        /// </summary>
        private string GetMailMergeBody(string email, string first, string last, string title, string addr1, string phone1, string company, int contactId, string html)
        {
            return html.Replace("[FIRST_NAME]", WebUtility.HtmlEncode(first ?? string.Empty))
                .Replace("[LAST_NAME]", WebUtility.HtmlEncode(last ?? string.Empty))
                .Replace("[BUSINESSTITLE]", WebUtility.HtmlEncode(title ?? string.Empty))
                .Replace("[ADDRESSLINE1]", WebUtility.HtmlEncode(addr1 ?? string.Empty))
                .Replace("[PHONE1]", WebUtility.HtmlEncode(phone1 ?? string.Empty))
                .Replace("[COMPANY]", WebUtility.HtmlEncode(company ?? string.Empty))
                .Replace("[CONTACT_ID]", contactId.ToString());
        }

        /// <summary>
        /// The body with each "[session_N]" replaced by session N's template (from the service),
        /// its links made by link; a session without a template keeps its place.
        /// </summary>
        private string NewsLetterWithSessions(string body, Func<int, string> link)
        {
            return NewsLetterSessionPlace.Replace(body ?? string.Empty, m =>
            {
                int id = int.Parse(m.Groups[1].Value);
                string template = isManualReseller ? SessionsManualManager.Instance.GetSessionTemplateHTML(this, id)
                    : isReseller ? SessionResellerManager.Instance.GetSessionTemplateHTML(this, id)
                    : SessionsManager.Instance.GetSessionTemplateHTML(this, id);
                return template == null ? m.Value : TemplateLink.Replace(template, "href=\"" + link(id) + "\"");
            });
        }
    }
}
