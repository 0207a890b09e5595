using System;
using System.Collections.Generic;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    /// <summary>
    /// A reseller's vendors, read from the reseller's sessions (SessionResellerManager).
    /// </summary>
    public class VendorsManager
    {
        private static VendorsManager instance;

        private VendorsManager()
        {
        }

        public static VendorsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VendorsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// One session per vendor (VendorPCID, VendorName), in the order the vendors first appear.
        /// </summary>
        public List<SessionTransportForReseller> VendorTransportResellerList
        {
            get
            {
                List<SessionTransportForReseller> vendors = new List<SessionTransportForReseller>();
                foreach (SessionTransportForReseller session in SessionResellerManager.Instance.SessionTransportList)
                {
                    if (Common.String2Int32(session.VendorPCID) > 0 && !vendors.Exists(v => v.VendorPCID == session.VendorPCID))
                    {
                        vendors.Add(session);
                    }
                }
                return vendors;
            }
        }
    }

    /// <summary>
    /// A manual reseller's vendors, read from its sessions (SessionsManualManager); the manual
    /// reseller's own company is one of them.
    /// </summary>
    public class VendorsManualManager
    {
        private static VendorsManualManager instance;

        private VendorsManualManager()
        {
        }

        public static VendorsManualManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VendorsManualManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Vendor id (string) to vendor name. Sessions with no owner, or owner "-1" or "0", are
        /// the user's own company's (the suffix SessionsManualManager gives their keys).
        /// </summary>
        public VendorsList Vendors
        {
            get
            {
                VendorsList vendors = new VendorsList();
                foreach (SessionTransPortForManualReseller session in SessionsManualManager.Instance.SessionTransportList)
                {
                    int owner = Common.String2Int32(session.OwnerPCID);
                    string id = owner > 0 ? session.OwnerPCID : LoginManager.Instance.ParentCompany_ID.ToString();
                    if (!vendors.ContainsKey(id))
                    {
                        vendors.Add(id, owner > 0 ? session.OwnerName : OwnerSessionName.OwnerParenComapnyName);
                    }
                }
                return vendors;
            }
        }
    }
}
