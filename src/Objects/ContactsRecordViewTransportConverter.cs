/*
 * Copies contact data both ways between ContactsRecordView, the client-side record, and
 * ContactsRecordTransport from the ContactsService namespace. Each static method rejects a null
 * source, then builds a new target with an object initializer, so the source is never modified.
 * References such as strings are assigned, not cloned, so both objects share the same string
 * instances, while IDs, flags and DateTime values are copied by value. The two directions differ:
 * EnteredByUser and Source are read from the transport but never written to it, and ParentCompany
 * is set in neither direction.
 */
using System;
using cysaLin.ContactsService;

namespace cysaLin.Objects
{
    /// <summary>
    /// Holds only static conversion methods and keeps no state between calls.
    /// </summary>
    public class ContactsRecordViewTransportConverter
    {
        #region Private constructor

        /// <summary>
        /// A private constructor stops callers from creating instances, since every member is
        /// static.
        /// </summary>
        private ContactsRecordViewTransportConverter() { }

        #endregion

        /// <summary>
        /// Converts an instance of ContactsRecordView into an instance of ContactsRecordTransport.
        /// </summary>
        /// <param name="contactsRecordView">The ContactsRecordView instance to copy the data from.</param>
        /// <returns>The corresponding ContactsRecordTransport instance.</returns>
        public static ContactsRecordTransport
            ToContactsRecordTransport(ContactsRecordView contactsRecordView)
        {
            // Without this check, a null view would fail with NullReferenceException on the first
            // property read inside the initializer; failing here names the argument instead.
            if (contactsRecordView == null)
            {
                throw new ArgumentNullException("contactsRecordView");
            }

            // Each property assigned here comes from the same-named view member, and First_Name,
            // Last_Name, Email1 and Company go through view properties that just return their
            // backing fields. Example: a view with Contact_ID 42 and First_Name "Ann" yields a
            // transport with Contact_ID 42 and First_Name "Ann". A member added to the view must
            // be added here by hand, or it is silently left out of the transport.
            return new ContactsRecordTransport
                       {
                           AddressLine1 = contactsRecordView.AddressLine1,
                           AddressLine2 = contactsRecordView.AddressLine2,
                           AddressLine3 = contactsRecordView.AddressLine3,
                           Allowed_IP = contactsRecordView.Allowed_IP,
                           BusinessTitle = contactsRecordView.BusinessTitle,
                           CI_Status_ID = contactsRecordView.CI_Status_ID,
                           City = contactsRecordView.City,
                           Company_ID = contactsRecordView.Company_ID,
                           Company = contactsRecordView.Company,
                           CompanyDivision = contactsRecordView.CompanyDivision,
                           Contact_ID = contactsRecordView.Contact_ID,
                           ContactLevel_ID = contactsRecordView.ContactLevel_ID,
                           ContactNotesTxt = contactsRecordView.ContactNotesTxt,
                           Country = contactsRecordView.Country,
                           CreateDate = contactsRecordView.CreateDate,
                           Email1 = contactsRecordView.Email1,
                           Email2 = contactsRecordView.Email2,
                           EnteredByUser_ID = contactsRecordView.EnteredByUser_ID,
                           FailedEmailFlg = contactsRecordView.FailedEmailFlg,
                           Fax = contactsRecordView.Fax,
                           First_Name = contactsRecordView.First_Name,
                           FollowUpDate = contactsRecordView.FollowUpDate,
                           FollowUpFlg = contactsRecordView.FollowUpFlg,
                           GeoArea_ID = contactsRecordView.GeoArea_ID,
                           Last_Name = contactsRecordView.Last_Name,
                           ModifyDate = contactsRecordView.ModifyDate,
                           NotesFlg = contactsRecordView.NotesFlg,
                           ParentCompany_ID = contactsRecordView.ParentCompany_ID,
                           Password = contactsRecordView.Password,
                           Phone1 = contactsRecordView.Phone1,
                           Phone2 = contactsRecordView.Phone2,
                           Phone3 = contactsRecordView.Phone3,
                           PostalCode = contactsRecordView.PostalCode,
                           ProspectValue = contactsRecordView.ProspectValue,
                           ProspectValueNotesTxt = contactsRecordView.ProspectValueNotesTxt,
                           ShortComment = contactsRecordView.ShortComment,
                           Source_ID = contactsRecordView.Source_ID,
                           StateName = contactsRecordView.StateName,
                           Status_ID = contactsRecordView.Status_ID,
                           Type_ID = contactsRecordView.Type_ID,
                           ContactType = contactsRecordView.ContactType,
                           UnsubscribedFlg = contactsRecordView.UnsubscribedFlg,
                           UnsubscribeRequestDate = contactsRecordView.UnsubscribeRequestDate,
                           Username = contactsRecordView.Username
                       };
        }

        /// <summary>
        /// Converts an instance of ContactsRecordTransport into an instance of ContactsRecordView.
        /// </summary>
        /// <param name="contactsRecordTransport">The ContactsRecordTransport instance to copy the data from.</param>
        /// <returns>The corresponding ContactsRecordView instance.</returns>
        public static ContactsRecordView ToContactsRecordView(ContactsRecordTransport contactsRecordTransport)
        {
            // Same guard as the other direction: a null transport is rejected before any field is
            // read.
            if (contactsRecordTransport == null)
            {
                throw new ArgumentNullException("contactRecordTransport");
            }

            // Builds a fresh view whose parameterless constructor sets nothing, so members not
            // listed here, such as ParentCompany, keep their defaults: null for strings, zero for
            // ints, false for bools and DateTime.MinValue for dates. Unlike the opposite method,
            // this one also copies EnteredByUser and Source, so a view built here carries values
            // that are not sent back by ToContactsRecordTransport.
            return new ContactsRecordView
            {
                AddressLine1 = contactsRecordTransport.AddressLine1,
                AddressLine2 = contactsRecordTransport.AddressLine2,
                AddressLine3 = contactsRecordTransport.AddressLine3,
                Allowed_IP = contactsRecordTransport.Allowed_IP,
                BusinessTitle = contactsRecordTransport.BusinessTitle,
                CI_Status_ID = contactsRecordTransport.CI_Status_ID,
                City = contactsRecordTransport.City,
                Company_ID = contactsRecordTransport.Company_ID,
                Company = contactsRecordTransport.Company,
                CompanyDivision = contactsRecordTransport.CompanyDivision,
                Contact_ID = contactsRecordTransport.Contact_ID,
                ContactLevel_ID = contactsRecordTransport.ContactLevel_ID,
                ContactNotesTxt = contactsRecordTransport.ContactNotesTxt,
                Country = contactsRecordTransport.Country,
                CreateDate = contactsRecordTransport.CreateDate,
                Email1 = contactsRecordTransport.Email1,
                Email2 = contactsRecordTransport.Email2,
                EnteredByUser_ID = contactsRecordTransport.EnteredByUser_ID,
                EnteredByUser = contactsRecordTransport.EnteredByUser,
                FailedEmailFlg = contactsRecordTransport.FailedEmailFlg,
                Fax = contactsRecordTransport.Fax,
                First_Name = contactsRecordTransport.First_Name,
                FollowUpDate = contactsRecordTransport.FollowUpDate,
                FollowUpFlg = contactsRecordTransport.FollowUpFlg,
                GeoArea_ID = contactsRecordTransport.GeoArea_ID,
                Last_Name = contactsRecordTransport.Last_Name,
                ModifyDate = contactsRecordTransport.ModifyDate,
                NotesFlg = contactsRecordTransport.NotesFlg,
                ParentCompany_ID = contactsRecordTransport.ParentCompany_ID,
                Password = contactsRecordTransport.Password,
                Phone1 = contactsRecordTransport.Phone1,
                Phone2 = contactsRecordTransport.Phone2,
                Phone3 = contactsRecordTransport.Phone3,
                PostalCode = contactsRecordTransport.PostalCode,
                ProspectValue = contactsRecordTransport.ProspectValue,
                ProspectValueNotesTxt = contactsRecordTransport.ProspectValueNotesTxt,
                ShortComment = contactsRecordTransport.ShortComment,
                Source_ID = contactsRecordTransport.Source_ID,
                Source = contactsRecordTransport.Source,
                StateName = contactsRecordTransport.StateName,
                Status_ID = contactsRecordTransport.Status_ID,
                Type_ID = contactsRecordTransport.Type_ID,
                ContactType = contactsRecordTransport.ContactType,
                UnsubscribedFlg = contactsRecordTransport.UnsubscribedFlg,
                UnsubscribeRequestDate = contactsRecordTransport.UnsubscribeRequestDate,
                Username = contactsRecordTransport.Username
            };
        }    
    }
}
