using System;

namespace cysaLin.Objects
{
    /// <summary>
    /// Summary description for ContactsRecordView.
    /// </summary>
    public class ContactsRecordView
    {
        #region Member variable declarations

        /// <summary>
        /// Plain data holder with public fields and no validation. Unset IDs stay 0 and unset
        /// strings stay null. These defaults pass unchanged through the transport converter.
        /// </summary>
        public int Contact_ID;
        public int ParentCompany_ID;
        public string ParentCompany;
        private string first_Name;
        private string last_Name;
        public string Username;
        public string Password;
        private string email1;
        public string Email2;
        public string ShortComment;
        public string BusinessTitle;
        public string CompanyDivision;
        public string Allowed_IP;
        public int Company_ID;
        private string company;
        public int Type_ID;
        public string ContactType;
        public int Source_ID;
        public int Status_ID;
        public string Source;
        public bool NotesFlg;
        public bool FollowUpFlg;
        public bool FailedEmailFlg;
        public bool UnsubscribedFlg;
        /// <summary>
        /// These dates are non-nullable DateTime, so an unset one is DateTime.MinValue, never null.
        /// </summary>
        public DateTime UnsubscribeRequestDate;
        public DateTime CreateDate;
        public DateTime ModifyDate;
        public int EnteredByUser_ID;
        public string EnteredByUser;
        public int GeoArea_ID;
        public int CI_Status_ID;
        public int ProspectValue;
        public int ContactLevel_ID;
        public DateTime FollowUpDate;
        public string AddressLine1;
        public string AddressLine2;
        public string AddressLine3;
        public string City;
        public string Country;
        public string StateName;
        public string PostalCode;
        public string Phone1;
        public string Phone2;
        public string Phone3;
        public string Fax;
        public string ContactNotesTxt;
        public string ProspectValueNotesTxt;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new ContactsRecordView object.
        /// </summary>
        public ContactsRecordView()
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the first name of the contact.
        /// </summary>
        public string First_Name
        {
            // The four properties only pass through to their backing fields. They neither trim nor
            // check for null or empty text.
            get { return first_Name; }
            set { first_Name = value; }
        }

        /// <summary>
        /// Gets or sets the last name of the contact.
        /// </summary>
        public string Last_Name
        {
            get { return last_Name; }
            set { last_Name = value; }
        }

        /// <summary>
        /// Gets or sets the work email address of the contact.
        /// </summary>
        public string Email1
        {
            get { return email1; }
            set { email1 = value; }
        }

        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        public string Company
        {
            get { return company; }
            set { company = value; }
        }

        #endregion
    }
}
