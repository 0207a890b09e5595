/*
 * Lazily loads a table from the tracking web service that maps salutation IDs to salutation texts,
 * and shares it through one instance. Instance creates that object on first access. The
 * Salutations getter calls the loader while the table is still null. The loader assigns the table
 * only when the request returned data, so a cancelled load leaves it null and the next read tries
 * again.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace cysaLin.Objects
{
    public class SalutationManager
    {
        #region	Private/Protected Members

        private Hashtable salutations;	// List of salutations
        private static SalutationManager instance;	// Instance
        #endregion

        #region Constructor
        private SalutationManager()
        {
        }
        #endregion

        public static SalutationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SalutationManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Loads the salutations from the webservice...
        /// </summary>
        private void LoadSalutationsFromWebservice()
        {

            ApplicationLog.Add(this, LogSource.Method, "Enter SalutationManager.LoadSalutationsFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter SalutationManager.LoadSalutationsFromWebservice()");

            // The table is filled in a local and only assigned once the whole loop has run. If a
            // Salutation_ID repeats, Hashtable.Add throws ArgumentException and the field keeps
            // its previous value.
            Hashtable copy = new Hashtable();
            copy.Clear();

            // Load data from Salutation Service
            TrackingService.Salutation[] slist = null;
            TrackingService.TrackingService service = new cysaLin.TrackingService.TrackingService();
            service.Url = Properties.Settings.Default.BASE_URL + Properties.
                Settings.Default.URL_TrackingService;
            WebRequestManager webRequest = new WebRequestManager();
            {
                try
                {
                    slist = webRequest.PerformRequest(service, "GetSalutations",
                        new object[] { LoginManager.Instance.LoginSession_ID }) as TrackingService.Salutation[];
                }
                catch (cysaLin.Exceptions.CanceledByUserException)
                {
                    // A cancel only leaves slist null, so Salutations returns null and its next
                    // read calls the service again. Other exceptions propagate to the caller of
                    // Salutations.
                    slist = null;
                }
            }
            if (slist != null)
            {
                for (int i = 0; i < slist.Length; i++)
                {
                    copy.Add(slist[i].Salutation_ID, slist[i].Salutation_Text);
                }
                salutations = copy;
            }
            ApplicationLog.Add(this, LogSource.Method, "Exit SalutationManager.LoadSalutationsFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit SalutationManager.LoadSalutationsFromWebservice()");
        }

        public Hashtable Salutations
        {
            get
            {
                if (salutations == null)
                {
                    LoadSalutationsFromWebservice();
                }
                return salutations;
            }
        }
    }
}
