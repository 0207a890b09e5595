/*
 * Holds one contact's details; the name setters replace null or empty with "Unknown", so
 * First_Name and Last_Name are never empty once assigned, while the other fields keep whatever
 * they are given.
 */
using System;

namespace cysaLin.Objects
{
    public class ContactInfo
    {
        public int Contact_ID;
        private string first_Name;
        private string last_Name;
        private string company;
        private string title;
        private string address;
        public string Email;

        public string First_Name
        {
            get { return first_Name; }
            set { 
                // A whitespace-only name is not empty and is stored as given.
                if(String.IsNullOrEmpty(value))value="Unknown";
                first_Name = value; 
            }
        }
        public string Last_Name
        {
            get { return last_Name; }
            set { 
                if(String.IsNullOrEmpty(value))value="Unknown";
                last_Name = value; 
            }
        }
        public string Company
        {
            get { return company; }
            set { company = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
    }
}
