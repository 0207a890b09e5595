using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using cysaLin.Forms;
using cysaLin.Objects;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using Xunit;

namespace cysaLin.Tests
{
    public class UpdateTests : AddInTest
    {
        /// <summary>
        /// Holds the remind-me state. It is deleted before the test so an earlier choice cannot
        /// keep the window away, and after it so this choice does not reach other tests.
        /// </summary>
        private static readonly string UpdateDetail = Config.LogPath + "UpdateDetail.xml";

        [Fact]
        public void CheckForUpdatesShowsTheSiteFeaturesDownloadAsksForTheInstallerAndRemindMeKeepsTheWindowAway()
        {
            // The add-in starts (its own start-up check finds no site) before the site runs.
            var ribbon = (RibbonSolvoMex)RibbonRuntime.RibbonsFor(Host.Outlook.ActiveExplorer()).Single();
            File.Delete(UpdateDetail);
            using (UpdateSite.UpdateSite.Start())
            {
                ribbon.btnCheckForUpdates.PerformClick();
                Form window = null;
                // Polls for up to 100 × 100 ms, which is 10 seconds.
                for (int i = 0; i < 100 && window == null; i++)
                {
                    Thread.Sleep(100);
                    window = Application.OpenForms.OfType<UpdateWindow>().FirstOrDefault(f => f.IsHandleCreated && f.Controls.Find("cboRemindMe", true)[0].Text == "Select a time");
                }
                Assert.NotNull(window);
                // The window shows on a thread of its own. Mono can run an invoked call while the
                // window is still being shown, before its Load; so the wait above is for the text
                // its Load sets, and waiting on the window lets it finish showing.
                window.Invoke(new Action(() => { }));
                Assert.Equal(new[] { "Content sessions grouped by category", "Signature banners chosen per mail", "Mail merge campaigns sent in batches" },
                    ((ListView)window.Controls.Find("lstFeatures", true)[0]).Items.Cast<ListViewItem>().Select(item => item.Text));

                Dialogs.Click(window, "btnYesDownload");
                Assert.Equal("http://localhost:47831/solvomex/SolvoMexSetup.msi", Host.BrowserPages().Last());

                // Choosing a reminder hides the window and records it, so the next check finds
                // nothing due.
                window.Invoke(new Action(() => ((ComboBox)window.Controls.Find("cboRemindMe", true)[0]).SelectedIndex = 0));
                Assert.False(window.Visible);
                Assert.False(Common.CheckUpdates());
                File.Delete(UpdateDetail);
            }
        }

        [Fact]
        public void TheSiteManifestIsDecryptedAndAnUpdateExistsOnlyForAStrictlyNewerVersion()
        {
            // Reaching Host.Outlook first lets the add-in start before the site runs.
            Assert.NotNull(Host.Outlook);
            using (UpdateSite.UpdateSite.Start())
            {
                Manifest manifest = new Downloader().GetManifest(Config.ManifestURI);
                Assert.Equal(new Version(2, 0, 0), manifest.Version);
                Assert.Equal("SolvoMexSetup.msi", manifest.Filename);
                Assert.Equal("http://localhost:47831/solvomex/WhatsNew.html", manifest.MoreInfoUri);
                try
                {
                    // The site offers 2.0.0: 1.9.9 gets an update, but an equal 2.0.0 does not.
                    Assert.True(new UpdateUserAction().isUpdateExists());
                    SetInstalledVersion("1.9.9");
                    Assert.True(new UpdateUserAction().isUpdateExists());
                    SetInstalledVersion("2.0.0");
                    Assert.False(new UpdateUserAction().isUpdateExists());
                    Assert.False(Common.CheckUpdates());
                }
                finally
                {
                    // Null removes the value, so later tests see no installed version.
                    SetInstalledVersion(null);
                }
            }
        }

        // A key of its own each time: under Mono, closing one handle of a key (as Config.Version
        // does) makes the other open handles of that key unusable.
        private static void SetInstalledVersion(string version)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\cysaLin"))
            {
                // Passing false makes DeleteValue quiet when the value is already absent.
                if (version == null) key.DeleteValue("Version", false); else key.SetValue("Version", version);
            }
        }

        /// <summary>
        /// Builds the stored detail as the add-in writes it. Each field is encrypted; the duration
        /// is its number, and the times are "G" text relative to now.
        /// </summary>
        private static bool DueNow(UpdateDuration duration, TimeSpan sinceShown, TimeSpan untilDue)
        {
            return new UpdateUserAction("<UpdateDetail><UpdateDuration>" + Common.Encrypt(((int)duration).ToString()) +
                "</UpdateDuration><UpdaterCurrentDisplayTime>" + Common.Encrypt((DateTime.Now - sinceShown).ToString("G")) +
                "</UpdaterCurrentDisplayTime><UpdaterFutureDisplayTime>" + Common.Encrypt((DateTime.Now + untilDue).ToString("G")) +
                "</UpdaterFutureDisplayTime></UpdateDetail>").IsDisplayedUpdateWindowNow;
        }

        [Fact]
        public void RemindMeIsDueOnceItsTimeHasPassedSinceTheWindowShowedOrTheDueTimeIsReached()
        {
            // For one hour: after 30 minutes with 30 still to go, it is not due. After 61 minutes
            // it is due, even with the due time ahead. A due time one minute past is also due.
            Assert.False(DueNow(UpdateDuration.OneHour, TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(30)));
            Assert.True(DueNow(UpdateDuration.OneHour, TimeSpan.FromMinutes(61), TimeSpan.FromMinutes(30)));
            Assert.True(DueNow(UpdateDuration.EightHour, TimeSpan.FromHours(1), TimeSpan.FromMinutes(-1)));
            Assert.False(DueNow(UpdateDuration.NextWeek, TimeSpan.FromDays(6), TimeSpan.FromDays(1)));
            Assert.True(DueNow(UpdateDuration.Tommorow, TimeSpan.FromHours(25), TimeSpan.FromDays(1)));
            Assert.False(DueNow(UpdateDuration.OneMonth, TimeSpan.FromDays(29), TimeSpan.FromDays(1)));
        }
    }
}
