/*
 * Holds session data behind a lazily created singleton, plus two static values for the owner's
 * parent company. Instance creates the object on first read, and the constructor makes an empty
 * SessionsList and Hashtable. The company name and id are static, so they are shared without going
 * through Instance.
 */
using System.Collections;
using Microsoft.Office.Interop.Outlook;
using cysaLin.Exceptions;
using cysaLin.Forms;
using cysaLin.ScanForward;
using cysaLin.stubs;
using cysaLin;

namespace cysaLin.Objects
{
    /// <summary>
    /// OwnerSessionName : Singleton.
    /// </summary>
    public class OwnerSessionName
    {
        private Hashtable sessionCache;

        private SessionsList sessions;

        private static string ownerParentCompanyName;
        private static int ownerParentCompanyID;

        private static OwnerSessionName instance;

        #region Constructor

        private OwnerSessionName()
        {
            sessions = new SessionsList();
            sessionCache = new Hashtable();
        }
        #endregion

        #region Public Properties

        public static OwnerSessionName Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OwnerSessionName();
                }
                return instance;
            }
        }


        /// <summary>
        /// Returns the same list object every time, so callers change it in place.
        /// </summary>
        public SessionsList Sessions
        {
            get { return sessions; }
        }

        /// <summary>
        /// A plain static accessor. The value stays null until it is set.
        /// </summary>
        public static string OwnerParenComapnyName
        {
            get
            {
                return ownerParentCompanyName;
            }
            set
            {
                ownerParentCompanyName = value;
            }
        }


        /// <summary>
        /// A plain static accessor. The value stays 0 until it is set.
        /// </summary>
        public static int OwnerparenComapnyID
        {
            get
            {
                return ownerParentCompanyID;
            }
            set
            {
                ownerParentCompanyID = value;
            }
        }

        #endregion
    }
}
