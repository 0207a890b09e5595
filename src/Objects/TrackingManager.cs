using System;

namespace cysaLin.Objects
{
    public class TrackingManager
    {
        public static TrackingService.NewsLetterParameters SaveNewsLetterTrackingInfo(TrackingService.CampaignContactTrack contactTrack, string subject, string html, string csvSessions, string to, string cc, string bcc, int signatureId, string extra, int campaignID, bool isMailmerge) { throw new NotImplementedException(); }
        public static TrackingService.TemplateParameters SaveTrackingInfo(string subject, string html, string templates, string signatures, string to, string cc, string bcc, int signatureId, string extra) { throw new NotImplementedException(); }
        public static void ShowTrackingWindow() { throw new NotImplementedException(); }
    }
}
