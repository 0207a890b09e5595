using System;
using System.Collections.Generic;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class VendorsManager
    {
        public static VendorsManager Instance { get { throw new NotImplementedException(); } }
        public List<SessionTransportForReseller> VendorTransportResellerList { get { throw new NotImplementedException(); } }
    }

    public class VendorsManualManager
    {
        public static VendorsManualManager Instance { get { throw new NotImplementedException(); } }
        public VendorsList Vendors { get { throw new NotImplementedException(); } }
    }
}
