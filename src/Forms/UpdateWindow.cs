/*
 * Shows an update notice: on construction it fetches a remote manifest through Downloader, lists
 * its features with a check icon, and records the installer file name and the info link. The user
 * can open the update link in a browser, open the info link, or pick a reminder delay; that choice
 * is written, each value encrypted, to an UpdateDetail.xml file under Config.LogPath, and the
 * window closes. Another path compares the manifest version with the version stored in the
 * registry, then reuses or clears an earlier download in the temp SolvoMex folder and runs the
 * installer hidden. Installer start and error display marshal themselves onto the UI thread with
 * Invoke before touching the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using cysaLin.Properties;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    public partial class UpdateWindow : BaseForm
    {
        private const string MutexName = "37E778A9-9753-4520-8341-B7615D471F72";
        private const string
            InternetSettingsRegistryKeyName = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that GetInstalledVersion reads the "Version" value from.
        /// </summary>
        private const string SolvoMexRegistryKeyName = @"Software\cysaLin";

        /// <summary>
        /// Stays empty until getNewFeature copies the file-name part of the manifest's Filename
        /// into it, and the constructor builds InstallerPath from it.
        /// </summary>
        private string InstallerFilename = string.Empty;
        private readonly string DownloadPath;
        private const string ManifestFilename = @"Manifest2010.xml";
        private readonly string ManifestPath;
        private readonly string InstallerPath;
        /// <summary>
        /// Folder that holds the reminder file; CreateUpdateFile and ModifyUpdateFile save only
        /// when this is non-empty and the folder already exists.
        /// </summary>
        private readonly string _updateFileLocation = Objects.Config.LogPath;/*path*/
        private const string UpdateDetailFileName = "UpdateDetail.xml"; //file name
        /// <summary>
        /// Full path built in the constructor and used by SaveUpdateAction and ModifyUpdateFile to
        /// find and load the reminder file.
        /// </summary>
        private string _fullUpdatePath = System.String.Empty; //path and filename 
        /// <summary>
        /// Combo box entries; cboRemindMe_SelectedIndexChanged casts the selected position straight
        /// to UpdateDuration, so this order has to match the numeric order of that enum.
        /// </summary>
        private readonly string[] durationTypes =
            new[]
                {
                    "1 Hour", "2 Hours", "4 Hours", "8 Hours", "Tomorrow", "Next Week",
                    "1 Month"
                };

        private enum UpdateStatus
        {
            NoUpdateAvailable,
            CheckingForUpdate,
            UpdateAvailable,
            Downloading,
            ReadyForInstall
        }

        /// <summary>
        /// Filled by getNewFeature and replaced by StartUpdate; downloader_DownloadComplete saves
        /// it as the local manifest.
        /// </summary>
        private cysaLin.Objects.Manifest remoteManifest;
        private UpdateStatus updateStatus;
        /// <summary>
        /// Created in UpdateWindow_Load, so btnYesDownload_Click and backgroundWorker1_DoWork rely
        /// on the form having loaded first.
        /// </summary>
        private cysaLin.Objects.UpdateUserAction updateUserAction;
        string MoreInfoUri = string.Empty;

        public UpdateWindow()
        {
            // Controls must exist before the combo box and list view are filled below.
            InitializeComponent();
            // If any step throws, the later paths are skipped and keep their defaults (null for
            // the readonly ones); the error is only logged.
            try
            {
                //creating full path and filename
                _fullUpdatePath = Path.Combine(_updateFileLocation, UpdateDetailFileName);
                // Fills the combo box with the seven reminder choices.
                cboRemindMe.Items.AddRange(durationTypes);
                // Must run before InstallerPath is built, because it is what sets
                // InstallerFilename; reversing the order would give a path that ends in the folder
                // separator with no file name.
                getNewFeature();
                // GetTempPath ends with a separator, so this gives a SolvoMex folder directly
                // under the user's temp folder.
                this.DownloadPath = System.IO.Path.GetTempPath() + @"SolvoMex";
                this.ManifestPath = this.DownloadPath + @"\" + ManifestFilename;
                this.InstallerPath = this.DownloadPath + @"\" + InstallerFilename;
            }
            catch (Exception ex)
            {
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }

        /// <summary>
        /// get the new feature
        /// </summary>
        #region get the new feature
        internal void getNewFeature()
        {
            // Any failure, including a null manifest or a network error inside GetManifest, is
            // logged and leaves the list empty and the file name and link unchanged.
            try
            {
                string manifestUri;
                // A failure to read the configured URI becomes null rather than stopping here;
                // what GetManifest then does with null decides the outcome.
                try
                {
                    manifestUri = Objects.Config.ManifestURI;
                }
                catch
                {
                    manifestUri = null;
                }

                Objects.Downloader downloader = new Objects.Downloader();
                remoteManifest = downloader.GetManifest(manifestUri);
                List<string> lstNewFeature = remoteManifest.Features;
                int i = 0;
                if (lstNewFeature != null)
                {
                    foreach (string feature in lstNewFeature)
                    {
                        ListViewItem lvi = new ListViewItem(feature, i++);
                        lvi.UseItemStyleForSubItems = false;
                        lvi.Font = new Font("Verdana", 10, FontStyle.Regular);
                        lvi.ImageIndex = 0;
                        lstFeatures.Items.Add(lvi);
                    }
                }
                // Keeps only the part after the last separator, so a Filename such as
                // "updates/Setup.exe" gives "Setup.exe".
                InstallerFilename = Path.GetFileName(remoteManifest.Filename);
                // Used by linkLearnMore_LinkClicked.
                MoreInfoUri = remoteManifest.MoreInfoUri;
            }
            catch (Exception ex)
            {
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// prtform ui locating at the right side of the window
        /// </summary>
        private void UpdateWindow_Load(object sender, EventArgs e)
        {
            // Errors while positioning or styling are logged and the window still opens.
            try
            {
                // Created here rather than in the constructor; the download handlers use it and
                // need the form to be loaded.
                updateUserAction = new cysaLin.Objects.UpdateUserAction();
                // Places the window in the lower-right corner of the primary screen's working area
                // with a 5-pixel gap; with a working area right edge of 1920 and a form width of
                // 450, Left = 1920 - 450 - 5 = 1465.
                this.Left = Screen.PrimaryScreen.WorkingArea.Right - this.Width - 5;
                this.Top = Screen.PrimaryScreen.WorkingArea.Bottom - this.Height - 5;
                // The button is sized to match the Download resource image exactly before that
                // image is assigned.
                this.btnYesDownload.Width = Resources.Download.Width;
                this.btnYesDownload.Height = Resources.Download.Height;
                this.btnYesDownload.Image = new Bitmap(Resources.Download); 
                // Overrides the LimeGreen colour set in the designer.
                Color c = ColorTranslator.FromHtml("#5bbc5d");
                this.lblFeature.ForeColor = c;
                // Shown as a prompt only; the Key handlers below stop the user from typing into
                // the box.
                this.cboRemindMe.Text = "Select a time";
            }
            catch (Exception ex)
            {
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }

        /// <summary>
        /// get the file from the server via url
        /// </summary>
        private void btnYesDownload_Click(object sender, EventArgs e)
        {
            /*set the flag to false as the user wanna the download now*/
            updateUserAction.IsDisplayedUpdateWindowNow = false;
            // Called outside the try, so an exception from GetUpdateUri is not caught by the
            // handler below.
            var updateUri = updateUserAction.GetUpdateUri();
            try
            {
                // Ensures the temp download folder exists even though the installer itself is
                // fetched through the browser here.
                if (!Directory.Exists(this.DownloadPath))
                {
                    Directory.CreateDirectory(DownloadPath);
                }
                // With a null or empty URI nothing is opened and the click has no visible effect.
                if (!String.IsNullOrEmpty(updateUri))
                {
                    //open the browser in order to download the installer
                    Objects.Common.OpenURI(updateUri);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ExceptionManager rather than the local log.
                Objects.ExceptionManager.AsyncPostException("Exception occured while open the updater path.", ex);
            }
        }

        /// <summary>
        /// keep the downloaded file to the local space
        /// </summary>
        private void downloader_DownloadComplete(object sender, EventArgs e)
        {
            // Writes the manifest beside the installer so a later StartUpdate can see that this
            // version is already downloaded and skip the download.
            this.remoteManifest.Save(this.ManifestPath);
            this.SetReadyForInstallState();
        }

        /// <summary>
        /// Shows the error on the UI thread through ShowError, then closes the window.
        /// </summary>
        private void downloader_DownloadError(object sender, Objects.DownloadErrorEventArgs e)
        {
            this.ShowError("Error downloading update:\n" +
                           e.Exception.Message);
            this.CloseUpdater();
        }

        /// <summary>
        /// Records the state and at once launches the installer; nothing asks the user in between.
        /// </summary>
        private void SetReadyForInstallState()
        {
            this.updateStatus = UpdateStatus.ReadyForInstall;
            this.StartInstall();
        }

        private void StartInstall()
        {
            // When called from a worker thread, re-enters itself on the UI thread and returns so
            // the work below runs only once.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(StartInstall));
                return;
            }
            // Runs the downloaded installer with no visible window.
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = this.InstallerPath;
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            psi.CreateNoWindow = true;

            // WaitForExit blocks the calling thread, which after the Invoke above is the UI
            // thread, so the form is unresponsive until the installer exits.
            using (var process = Process.Start(psi))
            {
                process.WaitForExit();
            }
            // Closes the window only after the installer process has finished.
            this.CloseUpdater();
        }

        /// <summary>
        /// keep the user action with the updating notification
        /// </summary>
        private void cboRemindMe_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Casts the sender to ComboBox; the code below reads cboRemindMe directly.
            var comboBox = (ComboBox)sender;
            // Position 0 ("1 Hour") becomes UpdateDuration value 0, position 6 ("1 Month") becomes
            // value 6, and so on.
            var userAction = (Objects.UpdateDuration)cboRemindMe.SelectedIndex;
            this.SaveUpdateAction(userAction);
            // Any selection both saves the reminder and closes the window.
            this.CloseUpdater();
        }
        /// <summary>
        /// Save the user acion
        /// </summary>
        /// <param name="updateDuration">Selected deration for updating</param>
        /// <param name="isFileFound">Is the file exist there or not</param>
        public void SaveUpdateAction(Objects.UpdateDuration updateDuration, bool isFileFound = false)
        {
            // An existing file always wins over the parameter; passing true with no file on disk
            // still routes to ModifyUpdateFile, whose Load then throws.
            if (File.Exists(_fullUpdatePath))
            {
                isFileFound = true;
            }
            // A new file gets its full structure; an existing one is edited in place so the
            // element layout is kept.
            if (!isFileFound)
            {
                this.CreateUpdateFile(updateDuration);
                return;
            }
            this.ModifyUpdateFile(updateDuration);
        }

        /// <summary>
        /// generate the update event
        /// </summary>
        private void StartUpdate()
        {
            // The same guarded read as in getNewFeature; a null URI makes this method do nothing
            // at all.
            string manifestUri;
            try
            {
                manifestUri = Objects.Config.ManifestURI;
            }
            catch
            {
                manifestUri = null;
            }

            if (manifestUri != null)
            {
                // Status values set here and in SetReadyForInstallState are not read elsewhere in
                // this class.
                this.updateStatus = UpdateStatus.CheckingForUpdate;
                Objects.Downloader downloader = new Objects.Downloader();
                this.remoteManifest = downloader.GetManifest(manifestUri);
                Version installedVersion = this.GetInstalledVersion();
                // With no registry value the installed version is 1.1.1, so a remote 1.2.0 counts
                // as newer while a remote 1.1.1 goes to CloseUpdater.
                if (this.remoteManifest.Version > installedVersion)
                {
                    bool alreadyDownloaded = false;
                    // An earlier download counts only when both the saved manifest and the
                    // installer file are present.
                    if (File.Exists(this.ManifestPath) &&
                        File.Exists(this.InstallerPath))
                    {
                        Objects.Manifest m = new Objects.Manifest();
                        m.Load(this.ManifestPath);
                        // Only an exact version match reuses the download; a saved manifest of
                        // 1.2.0 against a remote 1.2.1 is treated as stale.
                        if (m.Version == this.remoteManifest.Version)
                        {
                            alreadyDownloaded = true;
                        }
                    }
                    // Stale files are removed so the next download starts from an empty slot, but
                    // no download is started from here.
                    if (!alreadyDownloaded)
                    {
                        //clean up existing download
                        if (File.Exists(this.ManifestPath))
                        {
                            File.Delete(this.ManifestPath);
                        }

                        if (File.Exists(this.InstallerPath))
                        {
                            File.Delete(this.InstallerPath);
                        }
                    }
                    else
                    {
                        // Reuses the files already on disk and goes straight to the install.
                        this.SetReadyForInstallState();
                    }
                }
                else
                {
                    // Installed version is current or newer, so the window just closes.
                    this.CloseUpdater();
                }
            }
        }
        /// <summary>
        /// get the installed version
        /// </summary>
        private Version GetInstalledVersion()
        {
            // Default returned when the key or value is missing or cannot be parsed.
            Version installedVersion = new Version("1.1.1");

            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise, so a first run
                // leaves an empty key behind.
                RegistryKey solvoMexRegKey =
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SolvoMexRegistryKeyName);
                if (solvoMexRegKey != null)
                {
                    // Assumes the value is stored as a string; any other registry type makes the
                    // cast throw and the default is returned.
                    var savedsolvoMexVersionString = (string) solvoMexRegKey.GetValue("Version", null);
                    solvoMexRegKey.Close();
                    if (savedsolvoMexVersionString != null)
                    {
                        // A malformed string such as "abc" throws here, is logged below, and the
                        // method returns 1.1.1.
                        installedVersion = new Version(savedsolvoMexVersionString);
                    }
                }
            }
            catch(Exception ex)
            {
                // Registry or parse failures are logged and never reach the caller.
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
            return installedVersion;
        }
        /// <summary>
        /// create update's detail into the xml file
        /// </summary>
        private void CreateUpdateFile(cysaLin.Objects.UpdateDuration updateDuration)
        {
            //get current date of PC and convert it to datetime string
            DateTime currentDate = DateTime.Now;
            // Built in memory first; nothing touches the disk until the Save near the end.
            XmlDocument doc = new XmlDocument();
            //create declaration
            var dec = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            // The declaration becomes child 0 of the document, which is why the root is later
            // reached as child 1.
            doc.AppendChild(dec);
            //create root elemnt
            XmlElement root = doc.CreateElement("", "UpdateDetail", "");
            doc.AppendChild(root);
            // Left null for any duration not in the switch, in which case the three elements are
            // written with no text.
            XmlText updateDurationValue = null;
            XmlText updaterCurrentDisplayTime = null;
            XmlText updaterFutureDisplayTime = null;
            XmlElement updateDurationNode = doc.CreateElement("", "UpdateDuration", "");
            XmlElement currentDateNode = doc.CreateElement("", "UpdaterCurrentDisplayTime", "");
            XmlElement futureDateNode = doc.CreateElement("", "UpdaterFutureDisplayTime", "");
            int index = 0;
            // Each case stores the enum's number, the current time and the time at which the
            // reminder is due, all passed through Common.Encrypt; for OneHour at 10:00 the due
            // time is 11:00, for NextWeek it is the same time seven days later.
            switch (updateDuration)
            {
                case Objects.UpdateDuration.OneHour:
                    index = (int)Objects.UpdateDuration.OneHour;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddHours(1).ToString("G")));
                    break;
                case Objects.UpdateDuration.TwoHour:
                    index = (int)Objects.UpdateDuration.TwoHour;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddHours(2).ToString("G")));
                    break;
                case Objects.UpdateDuration.FourHour:
                    index = (int)Objects.UpdateDuration.FourHour;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddHours(4).ToString("G")));
                    break;
                case Objects.UpdateDuration.EightHour:
                    index = (int)Objects.UpdateDuration.EightHour;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddHours(8).ToString("G")));
                    break;
                case Objects.UpdateDuration.Tommorow:
                    index = (int)Objects.UpdateDuration.Tommorow;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddDays(1).ToString("G")));
                    break;
                case Objects.UpdateDuration.NextWeek:
                    index = (int)Objects.UpdateDuration.NextWeek;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddDays(7).ToString("G")));
                    break;
                case Objects.UpdateDuration.OneMonth:
                    index = (int)Objects.UpdateDuration.OneMonth;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.AddMonths(1).ToString("G")));
                    break;
                case Objects.UpdateDuration.None:
                    index = (int)Objects.UpdateDuration.None;
                    updateDurationValue = doc.CreateTextNode(Objects.Common.Encrypt(index.ToString()));
                    updaterCurrentDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G")));
                    // None stores the current time as the due time too, so no delay is encoded.
                    updaterFutureDisplayTime = doc.CreateTextNode(Objects.Common.Encrypt(currentDate.ToString("G"))); //never set now
                    break;
            }
            if (updateDurationValue != null)
            {
                updateDurationNode.AppendChild(updateDurationValue);
            }
            if (updaterCurrentDisplayTime != null)
            {
                currentDateNode.AppendChild(updaterCurrentDisplayTime);
            }
            if (updaterFutureDisplayTime != null)
            {
                futureDateNode.AppendChild(updaterFutureDisplayTime);
            }
            doc.ChildNodes.Item(1)?.AppendChild(updateDurationNode);
            doc.ChildNodes.Item(1)?.AppendChild(currentDateNode);
            doc.ChildNodes.Item(1)?.AppendChild(futureDateNode);

            try
            {
                // When the folder is missing the method returns without writing and without any
                // message.
                if (!String.IsNullOrEmpty(_updateFileLocation) && new DirectoryInfo(_updateFileLocation).Exists)
                {
                    // The save path is LogPath followed directly by the file name, with no
                    // separator added.
                    doc.Save(Objects.Config.LogPath + UpdateDetailFileName);
                }
            }
            catch (Exception ex)
            {
                // Save failures are both shown to the user and logged.
                Objects.Common.ShowException("Unable to save user's updates info in Xml File", ex);
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }
        /// <summary>
        /// update the xml file with the new details
        /// </summary>
        private void ModifyUpdateFile(cysaLin.Objects.UpdateDuration updateDuration)
        {
            //encrypting
            string updateDurationValue = string.Empty;
            // These stay empty for any duration the switch does not list, including None, and
            // those empty strings then overwrite the stored text.
            string updaterCurrentDisplayTime = string.Empty;
            string updaterFutureDisplayTime = string.Empty;
            DateTime currentDate = DateTime.Now;
            int index = 0;
            // Same durations and encryption as CreateUpdateFile, but producing strings to replace
            // existing text instead of new nodes.
            switch (updateDuration)
            {
                case Objects.UpdateDuration.OneHour:
                    index = (int)Objects.UpdateDuration.OneHour;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddHours(1).ToString("G"));
                    break;
                case Objects.UpdateDuration.TwoHour:
                    index = (int)Objects.UpdateDuration.TwoHour;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddHours(2).ToString("G"));
                    break;
                case Objects.UpdateDuration.FourHour:
                    index = (int)Objects.UpdateDuration.FourHour;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddHours(4).ToString("G"));
                    break;
                case Objects.UpdateDuration.EightHour:
                    index = (int)Objects.UpdateDuration.EightHour;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddHours(8).ToString("G"));
                    break;
                case Objects.UpdateDuration.Tommorow:
                    index = (int)Objects.UpdateDuration.Tommorow;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddDays(1).ToString("G"));
                    break;
                case Objects.UpdateDuration.NextWeek:
                    index = (int)Objects.UpdateDuration.NextWeek;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddDays(7).ToString("G"));
                    break;
                case Objects.UpdateDuration.OneMonth:
                    index = (int)Objects.UpdateDuration.OneMonth;
                    updateDurationValue = Objects.Common.Encrypt(index.ToString());
                    updaterCurrentDisplayTime = Objects.Common.Encrypt(currentDate.ToString("G"));
                    updaterFutureDisplayTime = Objects.Common.Encrypt(currentDate.AddMonths(1).ToString("G"));
                    break;
            }
            //loads the file 
            XmlDocument document = new XmlDocument();
            // With no resolver, loading does not fetch external resources such as DTDs referenced
            // by the file.
            document.XmlResolver = null;
            // Throws if the file is missing or not valid XML; this call sits outside the try
            // below, so such errors go to the caller.
            document.Load(this._fullUpdatePath);
            //select nodes from file
            XmlNodeList updateList = document.SelectNodes("//UpdateDetail");
            if (updateList != null)
                foreach (XmlElement update in updateList)
                {
                    XmlNode updateDurationNode = update.SelectSingleNode("UpdateDuration");
                    // Child elements that are missing are skipped rather than created, so a file
                    // lacking one keeps lacking it.
                    if (updateDurationNode != null)
                        updateDurationNode.InnerText = updateDurationValue;
                    XmlNode updaterCurrentDisplayTimeNode = update.SelectSingleNode("UpdaterCurrentDisplayTime");
                    if (updaterCurrentDisplayTimeNode != null)
                        updaterCurrentDisplayTimeNode.InnerText = updaterCurrentDisplayTime;
                    XmlNode updaterFutureDisplayTimeNode = update.SelectSingleNode("UpdaterFutureDisplayTime");
                    if (updaterFutureDisplayTimeNode != null)
                        updaterFutureDisplayTimeNode.InnerText = updaterFutureDisplayTime;
                }
            try
            {
                // Same folder check and save path as CreateUpdateFile.
                if (!String.IsNullOrEmpty(_updateFileLocation) && new DirectoryInfo(_updateFileLocation).Exists)
                {
                    document.Save(Objects.Config.LogPath + UpdateDetailFileName);
                }
            }
            catch (Exception ex)
            {
                Objects.Common.ShowException("Unable to save user's updates info in Xml File", ex);
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }
        /// <summary>
        /// close the updater form
        /// </summary>
        private void CloseUpdater()
        {
            // Errors raised while closing, for example from closing handlers, are logged instead
            // of propagating.
            try
            {
                base.Close();
            }
            catch (Exception ex)
            {
                Objects.ApplicationLog.Add(this, Objects.LogSource.Method, ex.Message);
            }
        }

        /// <summary>
        /// show an error message
        /// </summary>
        /// <param name="message">Message which iis displayed</param>
        private void ShowError(string message)
        {
            // Marshals to the UI thread when called from a worker, passing the message through
            // StringDelegate.
            if (this.InvokeRequired)
            {
                this.Invoke(new StringDelegate(ShowError), new object[] { message });
                return;
            }
            MessageWindow.Show(message);
        }

        /// <summary>
        /// Signature matching ShowError so it can be passed to Invoke.
        /// </summary>
        delegate void StringDelegate(string s);

        /// <summary>
        /// Runs on a worker thread; any exception here is delivered to
        /// backgroundWorker1_RunWorkerCompleted as e.Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Targets the same temp SolvoMex folder as InstallerPath, built here from
            // InstallerFilename.
            string downloadFile = System.IO.Path.GetTempPath() + "\\SolvoMex\\" + InstallerFilename;
            string updateUri = updateUserAction.GetUpdateUri();

            // First request is used only to read the content length, and the response is closed
            // before the real download starts.
            HttpWebResponse httpWebResponse = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(new System.Uri(updateUri))).GetResponse();
            long contentLength = httpWebResponse.ContentLength;
            httpWebResponse.Close();
            long downloadedContentLength = 0;

            // A second request streams the body straight into the file.
            using (WebClient webClient = new WebClient())
            {
                using (Stream streamWeb = webClient.OpenRead(new System.Uri(updateUri)))
                {

                    // FileMode.Create replaces any earlier file of the same name, and
                    // FileShare.None keeps other processes from opening it during the write.
                    using (Stream localStream = new FileStream(
                        downloadFile,
                        FileMode.Create,
                        FileAccess.Write,
                        FileShare.None))
                    {

                        // Copies in 4096-byte chunks until Read returns 0 at end of stream; a
                        // 10000-byte file takes three reads of 4096, 4096 and 1808 bytes.
                        int currCount = 0;
                        byte[] buffer = new byte[4096];
                        while ((currCount = streamWeb.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            // Now writes the local stream which is a file
                            localStream.Write(buffer, 0, currCount);
                            downloadedContentLength += currCount;
                        }
                        localStream.Close();
                    }
                    streamWeb.Close();
                }
            }
        }
        /// <summary>
        /// Left empty, so no progress is shown during the download.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs after DoWork ends, whether it succeeded or threw.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the user sees the message and the window closes without installing.
            if (e.Error != null)
            {
                this.ShowError("Error downloading update:\n" + e.Error.Message);
                this.CloseUpdater();
                return;
            }
            // After the user dismisses this box, the installer starts at once.
            MessageBox.Show("File download complete");
            this.SetReadyForInstallState();
        }

        /// <summary>
        /// Opens the MoreInfoUri taken from the manifest; if getNewFeature failed it is still
        /// empty.
        /// </summary>
        private void linkLearnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Objects.Common.OpenURI(this.MoreInfoUri);
        }

        /// <summary>
        /// Owner-draw header routine: every alignment case maps to Near, so header text is drawn
        /// left-aligned whatever the column's setting.
        /// </summary>
        private void lstFeatures_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (StringFormat sft = new StringFormat())
            {
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Center:
                        sft.Alignment = StringAlignment.Near;
                        break;
                    case HorizontalAlignment.Right:
                        sft.Alignment = StringAlignment.Near;
                        break;
                    case HorizontalAlignment.Left:
                        sft.Alignment = StringAlignment.Near;
                        break;
                }

                // Draw the standard header background.
                e.DrawBackground();
                // Font is created per draw and disposed right after the text is painted.
                using (Font font = new Font("verdana", 10, FontStyle.Regular))
                {
                    // Draw the header text.
                    e.Graphics.DrawString(e.Header.Text, font, Brushes.Black,
                        e.Bounds, sft);
                }
            }
        }

        /// <summary>
        /// Drops every key press together with the next handler, so the user can only pick entries
        /// with the mouse and the prompt text cannot be edited.
        /// </summary>
        private void cboRemindMe_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
        }

        private void cboRemindMe_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Clears any character that still reaches KeyPress so nothing is inserted.
            e.KeyChar = '\0';
        }

    }
}
