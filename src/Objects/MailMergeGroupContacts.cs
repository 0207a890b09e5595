using System;

namespace cysaLin.Objects
{
    // buyer contact group object
    public class MailMergeGroupContacts
    {
        /// <summary>
        /// GroupName stays null until assigned, and GroupContactID starts at zero.
        /// </summary>
        public int GroupContactID;
        public String GroupName;
    }
}
