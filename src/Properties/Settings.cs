namespace cysaLin.Properties {

    /// <summary>
    /// The add-in's settings: where the vendor's services are, and whether a new mail gets the
    /// signature banner. The defaults point at this machine.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// The shared instance is wrapped by Synchronized, so it can be read from more than one
        /// thread.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Application-scoped settings are read-only at run time and have no setter; the default is
        /// this machine.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/SolvoMex/")]
        public string BASE_URL {
            get {
                return ((string)(this["BASE_URL"]));
            }
        }

        /// <summary>
        /// Holds a service file name only, with no host or path.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LoginService.asmx")]
        public string URL_LoginService {
            get {
                return ((string)(this["URL_LoginService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SessionsService.asmx")]
        public string URL_SessionsService {
            get {
                return ((string)(this["URL_SessionsService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CampaignTemplateService.asmx")]
        public string URL_CampaignTemplateService {
            get {
                return ((string)(this["URL_CampaignTemplateService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ContactsService.asmx")]
        public string URL_ContactsService {
            get {
                return ((string)(this["URL_ContactsService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ReturnSignature.asmx")]
        public string URL_ReturnSignature {
            get {
                return ((string)(this["URL_ReturnSignature"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TrackingService.asmx")]
        public string URL_TrackingService {
            get {
                return ((string)(this["URL_TrackingService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("InstallationHistoryService.asmx")]
        public string URL_Installationhistoryservice {
            get {
                return ((string)(this["URL_Installationhistoryservice"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ErrorService.asmx")]
        public string URL_ErrorService {
            get {
                return ((string)(this["URL_ErrorService"]));
            }
        }

        /// <summary>
        /// User-scoped, so this one can be set at run time; a new value lasts past this run only
        /// once Save is called. The default text "True" is read as a bool.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IncludeSignatureBanner {
            get {
                return ((bool)(this["IncludeSignatureBanner"]));
            }
            set {
                this["IncludeSignatureBanner"] = value;
            }
        }
    }
}
