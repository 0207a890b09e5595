using System;
using cysaLin.sforce;

namespace cysaLin.Salesforce
{
    public class BindingManager
    {
        public static BindingManager Instance { get { throw new NotImplementedException(); } }
        public SforceService Binding { get { throw new NotImplementedException(); } }
        public bool Login() { throw new NotImplementedException(); }
    }
}
