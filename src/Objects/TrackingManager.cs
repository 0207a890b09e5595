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

        public static TrackingService.NewsLetterParameters SaveNewsLetterTrackingInfo(TrackingService.CampaignContactTrack contactTrack, string subject, string html, string csvSessions, string to, string cc, string bcc, int signatureId, string extra, int campaignID, bool isMailmerge) { throw new NotImplementedException(); }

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
