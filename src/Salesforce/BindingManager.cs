using System;
using cysaLin.Objects;
using cysaLin.sforce;

namespace cysaLin.Salesforce
{
    /// <summary>
    /// Holds the one Salesforce binding. Login signs in once, with the e-mail and password the
    /// SolvoMex sign-in keeps in the registry, and points the binding at the session it gets.
    /// </summary>
    public class BindingManager
    {
        private static BindingManager instance;

        private SforceService binding;

        public static BindingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BindingManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Null until Login has succeeded.
        /// </summary>
        public SforceService Binding
        {
            get { return binding; }
        }

        /// <summary>
        /// True when signed in; a refused sign-in is shown and answers false.
        /// </summary>
        public bool Login()
        {
            if (binding != null)
            {
                return true;
            }
            try
            {
                LoginInfo loginInfo = LoginManager.Instance.LoadLoginDataFromRegistry();
                SforceService service = new SforceService();
                cysaLin.sforce.LoginResult result = service.login(loginInfo.Email, loginInfo.Password);
                service.Url = result.serverUrl;
                service.SessionHeaderValue = new SessionHeader();
                service.SessionHeaderValue.sessionId = result.sessionId;
                binding = service;
                return true;
            }
            catch (Exception e)
            {
                Common.ShowError("Could not sign in to Salesforce:\n" + e.Message);
                return false;
            }
        }
    }
}
