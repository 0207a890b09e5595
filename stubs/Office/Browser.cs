// Stand-in for the web browser (SHDocVw.InternetExplorer): it does not render pages. Each page
// the add-in asks for is appended, one URL a line, to SOLVOMEX_BROWSER_LOG (else
// <LocalApplicationData>/SolvoMexHost/browser.log) and, on a thread with a message loop, shown
// in a small window.
using System;
using System.IO;

namespace SHDocVw
{
    public interface IWebBrowser2
    {
        bool Visible { get; set; }
        void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
    }

    public class InternetExplorer : IWebBrowser2
    {
        public static string LogPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SOLVOMEX_BROWSER_LOG");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolvoMexHost"), "browser.log");
                }
                return path;
            }
        }

        public bool Visible { get; set; }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            string url = Convert.ToString(URL);
            Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
            lock (typeof(InternetExplorer)) File.AppendAllText(LogPath, url + Environment.NewLine);
            if (Visible && System.Windows.Forms.Application.MessageLoop)
            {
                var window = new System.Windows.Forms.Form { Text = "Browser (stand-in)", Width = 700, Height = 120, StartPosition = System.Windows.Forms.FormStartPosition.Manual, Location = new System.Drawing.Point(560, 760) };
                window.Controls.Add(new System.Windows.Forms.TextBox { Text = url, Dock = System.Windows.Forms.DockStyle.Fill, Multiline = true, ReadOnly = true });
                window.Show();
            }
        }
    }
}

namespace Redemption
{
    /// <summary>Stand-in for Redemption's MAPI helper: reads the SMTP properties of an Outlook
    /// stand-in address entry.</summary>
    public class MAPIUtils
    {
        private const int PR_SMTP_ADDRESS = 0x39FE001E;
        private const int PR_EMS_AB_PROXY_ADDRESSES = unchecked((int)0x800F101E);

        public object HrGetOneProp(object MAPIProp, int PropTag)
        {
            var entry = MAPIProp as Microsoft.Office.Interop.Outlook.AddressEntry;
            if (entry == null || entry.Address == null) return null;
            if (PropTag == PR_SMTP_ADDRESS) return entry.Address;
            if (PropTag == PR_EMS_AB_PROXY_ADDRESSES) return new[] { "SMTP:" + entry.Address };
            return null;
        }
    }

    public static class RedemptionLoader
    {
        public static string DllLocation64Bit { get; set; }
        public static MAPIUtils new_MAPIUtils() { return new MAPIUtils(); }
    }
}
