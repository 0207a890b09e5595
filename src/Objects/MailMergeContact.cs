/*
 * Plain contact record with public fields and no checks; unset strings stay null and the ID stays
 * zero.
 */
namespace cysaLin.Objects
{
    // buyer contact object
    public class MailMergeContact
    {
        public int Contact_ID;
        public string First_Name;
        public string Last_Name;
        public string Title;
        public string Company;
        public string Email;
        public string Address;
        public string Phone;
    }
}
