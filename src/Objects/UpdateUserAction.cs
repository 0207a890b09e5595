/*
 * Decides whether the update prompt should be shown now, and asks the update manifest about new
 * versions. XML comes in through the string constructor or either Load overload, and each then
 * runs ParseXml. ParseXml decrypts a chosen duration and two stored times with Common.Decrypt,
 * then sets IsDisplayedUpdateWindowNow when enough time has passed. isUpdateExists and
 * GetUpdateUri do not use the parsed state; each fetches a manifest through Downloader.
 */
using System;
using System.Xml;

namespace cysaLin.Objects
{
    public class UpdateUserAction
    {
        private bool isUpdateNow;
		private bool isRemindMeAfter7Days;
		private bool isRemindMeAfter15Days;
        private bool isNeverUpdate;

		
		private DateTime lastUserActionDate;
        private UpdateDuration _updateDuration;
        private DateTime cDateTime;
        private DateTime nextDateTime;
		private bool _isDisplayedUpdateWindow;

        public bool IsDisplayedUpdateWindowNow
        {
            get
            {
                return _isDisplayedUpdateWindow;
            }
            set
            {
                _isDisplayedUpdateWindow = value;
            }
        }

        public UpdateDuration UserUpdateDuration
        {
            get
            {
                return _updateDuration;
            }
            set
            {
                _updateDuration = value;
            }
        }

        /// <summary>
        /// Shared by every load: each Load replaces its content before ParseXml reads it again.
        /// </summary>
        XmlDocument document = new XmlDocument();

        /// <summary>
        /// Only this constructor sets the duration to None. The others leave it at the enum default
        /// unless the XML holds an UpdateDuration node.
        /// </summary>
        public UpdateUserAction()
        {
            _updateDuration = UpdateDuration.None;
        }

        public UpdateUserAction(string xml)
        {
            document.LoadXml(xml);
            ParseXml();
        }

        /// <summary>
        /// Only ever sets the display flag to true. After a second Load, a flag set by an earlier
        /// parse stays true.
        /// </summary>
        private void ParseXml()
        {
            XmlNode node = document.SelectSingleNode("/UpdateDetail/UpdateDuration");
            
            if(node != null)
            {
                UserUpdateDuration = (UpdateDuration)(Common.String2Int32(Common.Decrypt(node.InnerText)));
            }

            node = document.SelectSingleNode("/UpdateDetail/UpdaterCurrentDisplayTime");

            if(node != null)
            {
                // A missing node leaves the time at DateTime.MinValue, and so does text that fails
                // to parse, since TryParse writes MinValue on failure. Either way the elapsed-time
                // check below becomes true.
                DateTime.TryParse(Common.Decrypt(node.InnerText), out cDateTime);
            }

            node = document.SelectSingleNode("/UpdateDetail/UpdaterFutureDisplayTime");

            if(node != null)
            {
                DateTime.TryParse(Common.Decrypt(node.InnerText), out nextDateTime);
            }

            // The window is due when the chosen span has passed since the stored display time, or
            // when the stored future time has arrived. Example for OneHour: stored 10:00, future
            // 12:00, now 11:30 gives 10:30 >= 10:00, so the window shows. Durations with no case
            // here leave the flag unchanged.
            switch(UserUpdateDuration)
            {
                case UpdateDuration.OneHour:
                    if(DateTime.Now.AddHours(-1) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.TwoHour:
                    if (DateTime.Now.AddHours(-2) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.FourHour:
                    if (DateTime.Now.AddHours(-4) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.EightHour:
                    if (DateTime.Now.AddHours(-8) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.Tommorow:
                    if (DateTime.Now.AddDays(-1) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.NextWeek:
                    if (DateTime.Now.AddDays(-7) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
                case UpdateDuration.OneMonth:
                    if (DateTime.Now.AddDays(-30) >= cDateTime
                        || DateTime.Now >= nextDateTime)
                    {
                        IsDisplayedUpdateWindowNow = true;
                    }
                    break;
            }

        }

        public void Load(string filename)
        {
            document.Load(filename);
            ParseXml();
        }

        public void Load(System.IO.Stream stream)
        {
            document.Load(stream);
            ParseXml();
        }

        public bool isUpdateExists()
        {
            bool result = false;

            Downloader downloader = new Downloader();

            string uri = Config.ManifestURI;
            // The query carries the logged-in user's email and parent company id, each passed
            // through Common.Encrypt.
            uri = uri + "?email=" + Common.Encrypt(LoginManager.Instance.Email_ID) + "&pcid=" + Common.Encrypt(Convert.ToString(LoginManager.Instance.ParentCompany_ID));

            // An update exists only when the manifest version is strictly greater than
            // Config.Version; an equal version returns false.
            if (downloader.GetManifest(uri).Version > Config.Version)
            {
                result = true;
            }

            return result;

        }

        public string GetUpdateUri()
        {
            string result = string.Empty;

            string manifestUrl = Config.ManifestURI;
            // With no manifest URI configured, this returns an empty string without any download.
            // Unlike isUpdateExists, the request carries no query parameters.
            if (!string.IsNullOrEmpty(manifestUrl))
            {
                Downloader downloader = new Downloader();
                result = downloader.GetManifest(manifestUrl).Uri;
            }

            return result;
        }
    }
}
