/*
 * Serializable Hashtable of vendors; the protected constructor lets the Hashtable base restore its
 * entries when deserialized.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;


namespace cysaLin.Objects
{
    [Serializable]
    public class VendorsList : Hashtable
    {
        public VendorsList()
            : base()
        {
        }

        protected VendorsList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
