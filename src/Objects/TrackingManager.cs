using System;
using cysaLin.Properties;

namespace cysaLin.Objects
{
    /// <summary>
    /// The tracking of sent mails and campaigns on the service, and the viewing report.
    /// </summary>
    public class TrackingManager
    {
        private TrackingManager()
        {
        }

        /// <summary>
        /// Has the service record a newsletter (mail-merge) mailing. It answers the contacts the
        /// mail goes to ("contactId#email#first#last#title#address#phone#company"), the tracking
        /// parameters of its sessions ("sessionId#parentCompanyId#type#sentMailId") and the id of
        /// its tracking image. A failure is shown to the user and answers null; a cancelled request
        /// throws CanceledByUserException.
        /// </summary>
        public static TrackingService.NewsLetterParameters SaveNewsLetterTrackingInfo(TrackingService.CampaignContactTrack contactTrack, string subject, string html, string csvSessions, string to, string cc, string bcc, int signatureId, string extra, int campaignID, bool isMailmerge)
        {
            TrackingService.TrackingService service = new TrackingService.TrackingService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_TrackingService;
            return new WebRequestManager().PerformRequest(service, "SaveNewsLetterTrackingInfo",
                new object[] { LoginManager.Instance.LoginSession_ID, contactTrack, subject, html, csvSessions, to, cc, bcc, signatureId, extra, campaignID, isMailmerge }) as TrackingService.NewsLetterParameters;
        }

        /// <summary>
        /// Records a mail with sessions on the service; null when that failed.
        /// </summary>
        public static TrackingService.TemplateParameters SaveTrackingInfo(string subject, string html, string templates, string signatures, string to, string cc, string bcc, int signatureId, string extra)
        {
            TrackingService.TrackingService service = new TrackingService.TrackingService();
            service.Url = Settings.Default.BASE_URL + Settings.Default.URL_TrackingService;
            WebRequestManager request = new WebRequestManager();
            return request.PerformRequest(service, "SaveTrackingInfo", LoginManager.Instance.LoginSession_ID, subject, html, templates, signatures, to, cc, bcc, signatureId, extra) as TrackingService.TemplateParameters;
        }

        /// <summary>
        /// The viewing report of the user's sent sessions.
        /// </summary>
        public static void ShowTrackingWindow()
        {
            Common.OpenViewingReport();
        }
    }
}
