// Stand-in for the vendor's InstallationHIstoryService and ErrorService web services, written
// for this project: installation reports are stored with the user and the time; error reports
// are decrypted with the service's private key and stored as plain text (unreadable input is
// kept apart as rejected).
using System;
using cysaLin.ServerStandIn;

namespace cysaLin.Installationhistoryservice
{
    public class InstallationHIstoryService : ServiceProxy
    {
        /// <summary>False (nothing stored) for an unknown or closed login session.</summary>
        public bool SaveDetails(int loginSessionId, string addinVersion, string outlookVersion, string mac)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                d.Installations.Add(new InstallationRecord
                {
                    At = DateTime.Now,
                    LoginSession = loginSessionId,
                    User = u.Id,
                    Username = u.Username,
                    AddinVersion = addinVersion,
                    OutlookVersion = outlookVersion,
                    Mac = mac
                });
                return true;
            }, true);
        }
    }
}

namespace cysaLin.ErrorService
{
    public class ErrorService : ServiceProxy
    {
        /// <summary>True when the report could be decrypted and was stored.</summary>
        public bool PostAddinException(string encryptedReport)
        {
            string text = ServerData.DecryptReport(encryptedReport);
            return ServerData.Use(d =>
            {
                if (text == null)
                {
                    d.RejectedReports.Add(new ErrorReportRecord { At = DateTime.Now, Text = ServerData.XmlSafe(encryptedReport) });
                    return false;
                }
                d.ErrorReports.Add(new ErrorReportRecord { At = DateTime.Now, Text = ServerData.XmlSafe(text) });
                return true;
            }, true);
        }
    }
}
