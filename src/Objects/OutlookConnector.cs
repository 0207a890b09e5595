/*
 * Looks up Outlook contacts, contact folders and recipients' SMTP addresses through the Outlook
 * object model, and uses Redemption MAPIUtils to read Exchange entries. The lookups by name or
 * email scan an OutlookContactsCollection built from the default contacts folder and its contact
 * subfolders, so each call re-reads the store; the folder overload filters only the items of the
 * folder it is given. Several methods read the shared Config.MapiNameSpace session, and only
 * GetDefaultEmail checks it for null. GetRecipientAddress tries a strategy based on the entry type
 * and falls back to GetSmtpAddress when that yields nothing. GetContactFolders gathers contact
 * folders recursively through AddSubFolders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using cysaLin.MicrosoftOffice2007;
using System.Diagnostics;

namespace cysaLin.Objects
{
    /// <summary>
    /// The private constructor keeps outside code from creating instances.
    /// </summary>
    public class OutlookConnector
    {
        /// <summary>
        /// Name of the contacts subfolder that GetSolvoMexContactsFolder finds or creates; matching
        /// uses exact, case-sensitive Name equality.
        /// </summary>
        private const string SolvoMexContactsFolderName = "SolvoMex contacts";
        /// <summary>
        /// Property tag passed to MAPIUtils.HrGetOneProp for an online session; the same tag value
        /// appears in the schema URL used by GetSmtpAddress and GetSMTPAddress.
        /// </summary>
        private const int PR_SMTP_ADDRESS = 0x39FE001E;
        /// <summary>
        /// Tag read when the session is offline; unchecked lets a value above int.MaxValue be
        /// stored as a negative int with the same bit pattern.
        /// </summary>
        private const int PR_EMS_AB_PROXY_ADDRESSES = unchecked((int)0x800F101E);

        private OutlookConnector()
        {
        }

        /// <summary>
        /// Returns the first contact whose FirstName and LastName both equal the arguments
        /// (case-sensitive ==), or null if none does. The collection keeps only contacts with a
        /// non-empty Email1Address, so a contact without an email is never found here, even when
        /// the names match.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.ContactItem GetOutlookContact(string firstName, string lastName)
        {
            OutlookContactsCollection contacts = new OutlookContactsCollection();
            Microsoft.Office.Interop.Outlook.ContactItem outlookContact = null;
            foreach (object item in contacts)
            {
                if (item is Microsoft.Office.Interop.Outlook.ContactItem && ((Microsoft.Office.Interop.Outlook.ContactItem)item).FirstName == firstName && ((Microsoft.Office.Interop.Outlook.ContactItem)item).LastName == lastName)
                {
                    outlookContact = (Microsoft.Office.Interop.Outlook.ContactItem)item;
                    break;
                }
            }
            return outlookContact;
        }
        /// <summary>
        /// Returns the first contact whose Email1Address equals email by ordinal, case-sensitive
        /// comparison, or null. A null or empty email never matches, because the collection leaves
        /// out contacts whose address is null or empty.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.ContactItem GetOutlookContact(string email)
        {
            OutlookContactsCollection contacts = new OutlookContactsCollection();
            Microsoft.Office.Interop.Outlook.ContactItem outlookContact = null;
            foreach (object item in contacts)
            {
                if (item is Microsoft.Office.Interop.Outlook.ContactItem && ((Microsoft.Office.Interop.Outlook.ContactItem)item).Email1Address == email)
                {
                    outlookContact = (Microsoft.Office.Interop.Outlook.ContactItem)item;
                    break;
                }
            }
            return outlookContact;
        }
        /// <summary>
        /// Searches only the given folder and none of its subfolders, and unlike the other
        /// overloads it also considers contacts whose Email1Address is empty.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.ContactItem GetOutlookContact(Microsoft.Office.Interop.Outlook.MAPIFolder folderContacts, string email)
        {
            Microsoft.Office.Interop.Outlook.ContactItem contact = null;
            // Take(1) stops the filter at the first match; the query is lazy, so Count() and
            // ToList() each evaluate it.
            IEnumerable<Microsoft.Office.Interop.Outlook.ContactItem> enumerable = folderContacts.Items.OfType<Microsoft.Office.Interop.Outlook.ContactItem>().Where(item => item.Email1Address == email).Take(1);
            if (enumerable.Count() > 0)
                contact = enumerable.ToList()[0];
            return contact;
        }
        /// <summary>
        /// Starting folder for the name and email lookups, for GetSolvoMexContactsFolder, for
        /// GetContactFolders and for the parameterless OutlookContactsCollection.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.MAPIFolder GetContactsDefaultFolder()
        {
            return Config.MapiNameSpace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
        }

        /// <summary>
        /// Returns an empty string when the session or CurrentUser is null; otherwise it returns
        /// whatever GetRecipientAddress gives back, which can still be null.
        /// </summary>
        public static string GetDefaultEmail()
        {
            if (Config.MapiNameSpace != null && Config.MapiNameSpace.CurrentUser != null)
            {
                return OutlookConnector.GetRecipientAddress(Config.MapiNameSpace.CurrentUser);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns null for a null recipient. Otherwise it resolves the recipient if needed and
        /// picks a source by entry type: "SMTP" reads the recipient's property through
        /// GetSMTPAddress, and "EX" reads MAPI properties through Redemption. Any other type, or an
        /// empty result, falls back to GetSmtpAddress. Exceptions are reported through
        /// Common.SendExceptionEmail and are not rethrown, so the caller receives the last value
        /// assigned.
        /// </summary>
        public static string GetRecipientAddress(Outlook.Recipient recipient)
        {
            string result = null;
            try
            {
                if (recipient != null)
                {
                    // Resolve is attempted once, and the Resolved check that follows decides which
                    // branch runs.
                    if (!recipient.Resolved)
                        recipient.Resolve();

                    if (recipient.Resolved)
                    {
                        try
                        {
                            Outlook.AddressEntry addressEntry = recipient.AddressEntry;
                            string type = addressEntry.Type;
                            switch (type)
                            {
                                case "SMTP":
                                    result = GetSMTPAddress(recipient);
                                    break;
                                case "EX":
                                    // A MAPIUtils instance is created on each call and is passed
                                    // to Common.ReleaseReference after the read.
                                    Redemption.MAPIUtils mu = Redemption.RedemptionLoader.new_MAPIUtils();
                                    string dllLocation = Redemption.RedemptionLoader.DllLocation64Bit;
                                    // An online session reads the entry's SMTP property directly;
                                    // an offline one searches the proxy address list instead.
                                    if (!Config.MapiNameSpace.Offline)
                                    {
                                        object smtpAddress = mu.HrGetOneProp(addressEntry.MAPIOBJECT, PR_SMTP_ADDRESS);
                                        if (smtpAddress != null) result = smtpAddress.ToString();
                                    }
                                    else
                                    {
                                        string[] proxyAddresses = mu.HrGetOneProp(addressEntry.MAPIOBJECT, PR_EMS_AB_PROXY_ADDRESSES) as string[];
                                        if (proxyAddresses != null)
                                        {
                                            for (int i = 0; i < proxyAddresses.Length; i++)
                                            {
                                                string proxyAddress = proxyAddresses[i];
                                                // StartsWith is case-sensitive, so only the
                                                // uppercase prefix matches. For example, in {
                                                // "smtp:b", "SMTP:a" } the second entry wins, and
                                                // Substring(5) strips the five-character prefix to
                                                // give "a".
                                                if (proxyAddress != null && proxyAddress.StartsWith("SMTP:"))
                                                {
                                                    result = proxyAddress.Substring(5);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    Common.ReleaseReference(mu);
                                    mu = null;
                                    break;
                            }
                        }
                        catch (Exception ex1)
                        {
                            // The error is reported and then swallowed, so the GetSmtpAddress
                            // fallback below still runs.
                            Common.SendExceptionEmail("Enter OutlookConnector.GetRecipientAddress() StackTrace" + ex1.StackTrace, ex1);
                        }
                        // Covers an unrecognised entry type, a null property value and a failed
                        // read alike.
                        if (string.IsNullOrEmpty(result))
                        {
                            result = GetSmtpAddress(recipient.AddressEntry);
                        }
                    }
                    else
                    {
                        // For an unresolved recipient, this starts from the raw entry address and
                        // retries Resolve; on success it replaces that address with the Exchange
                        // user's primary SMTP address.
                        result = recipient.AddressEntry.Address;
                        if (recipient != null && recipient.Resolve() && recipient.AddressEntry != null)
                        {
                            result = recipient.AddressEntry.GetExchangeUser().PrimarySmtpAddress;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // result stays at whatever was set before the throw.
                Common.SendExceptionEmail("Enter OutlookConnector.GetRecipientAddress() StackTrace" + ex.StackTrace, ex);
            }
            return result;
        }
        /// <summary>
        /// Picks the address source from AddressEntryUserType. Local or remote Exchange users give
        /// PrimarySmtpAddress, or null when no ExchangeUser comes back. SMTP entries give Address.
        /// Every other type reads the SMTP property through PropertyAccessor, which yields null
        /// when the value is not a string.
        /// </summary>
        public static string GetSmtpAddress(Outlook.AddressEntry addressEntry)
        {
            if ((addressEntry.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry) ||
            (addressEntry.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeRemoteUserAddressEntry))
            {
                // Use the ExchangeUser object PrimarySMTPAddress
                Outlook.ExchangeUser exchUser = addressEntry.GetExchangeUser();
                if (exchUser != null)
                {
                    return exchUser.PrimarySmtpAddress;
                }
                else
                {
                    return null;
                }
            }
            else if (addressEntry.AddressEntryUserType ==
            Outlook.OlAddressEntryUserType.olSmtpAddressEntry)
            {
                return addressEntry.Address;
            }
            else
            {
                // For other types try PR_SMTP_ADDRESS
                return addressEntry.PropertyAccessor.GetProperty(
                "http://schemas.microsoft.com/mapi/proptag/0x39FE001E") as string;
            }
        }
        /// <summary>
        /// Reads the SMTP property from the recipient itself rather than from its address entry. It
        /// returns null for an unresolved recipient or when the read throws, and it throws
        /// ArgumentNullException for a null recipient.
        /// </summary>
        public static string GetSMTPAddress(Outlook.Recipient recip)
        {
            string smtpAdd = null;
            if (recip != null)
            {
                if (recip.Resolved == false) return smtpAdd;
                Outlook.PropertyAccessor pa = recip.PropertyAccessor;
                try
                {
                    smtpAdd = pa.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E").ToString();
                }
                catch
                {
                    smtpAdd = null;
                }
            }
            else
            {
                throw new ArgumentNullException();
            }
            return smtpAdd;
        }

        /// <summary>
        /// Looks for the named folder among the direct children of the default contacts folder and
        /// creates it as a contacts folder when it is absent. Repeated calls return that same
        /// folder instead of adding duplicates, as long as its name is unchanged.
        /// </summary>
        public static Outlook.MAPIFolder GetSolvoMexContactsFolder()
        {
            Outlook.MAPIFolder contactsFolder = null;
            Outlook.MAPIFolder defaultContactsFolder = OutlookConnector.GetContactsDefaultFolder();
            foreach (Outlook.MAPIFolder folder in defaultContactsFolder.Folders)
            {
                if (folder.Name == SolvoMexContactsFolderName)
                {
                    contactsFolder = folder;
                    break;
                }
            }
            if (contactsFolder == null)
            {
                contactsFolder = defaultContactsFolder.Folders.Add(SolvoMexContactsFolderName, Outlook.OlDefaultFolders.olFolderContacts);
            }
            // Written only when false, so a folder that already shows in the address book is left
            // as it is.
            if (!contactsFolder.ShowAsOutlookAB)
            {
                contactsFolder.ShowAsOutlookAB = true;
            }
            return contactsFolder;
        }
        /// <summary>
        /// Collects contact-type descendants of the default contacts folder first, then those under
        /// the "Suggested Contacts" root folder of the default store. The roots themselves are
        /// never added. The second step uses a separate Outlook.Application, and any exception
        /// there is swallowed, so only the first set is returned.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.MAPIFolder[] GetContactFolders()
        {
            ArrayList arrFolder = new ArrayList();
            // Add EAS accounts/ Personal folders
            Microsoft.Office.Interop.Outlook.MAPIFolder defaultContactsFolder = OutlookConnector.GetContactsDefaultFolder();
            OutlookConnector.AddSubFolders(defaultContactsFolder, arrFolder);
            try
            {
                var _objApplication = new Microsoft.Office.Interop.Outlook.Application();
                var _objNameSpace = _objApplication.GetNamespace("MAPI");
                Microsoft.Office.Interop.Outlook.Folders folders = _objNameSpace.DefaultStore.GetRootFolder().Folders;
                Microsoft.Office.Interop.Outlook.MAPIFolder suggestedContactFolder = null;
                if (Common.CheckIfFolderExists(folders, "Suggested Contacts"))
                {
                    suggestedContactFolder = folders["Suggested Contacts"];
                    if (suggestedContactFolder != null && suggestedContactFolder.Folders != null)
                    {
                        OutlookConnector.AddSubFolders(suggestedContactFolder, arrFolder);
                    }
                }
                Common.ReleaseReference(_objNameSpace);
                Common.ReleaseReference(_objApplication);
            }
            catch (Exception exStack)
            {
            }


            // Copies the untyped list into a typed array and keeps the order in which the folders
            // were found.
            Microsoft.Office.Interop.Outlook.MAPIFolder[] fldrArray = new Microsoft.Office.Interop.Outlook.MAPIFolder[arrFolder.Count];
            for (int i = 0; i < fldrArray.Length; i++)
            {
                fldrArray[i] = (Microsoft.Office.Interop.Outlook.MAPIFolder)arrFolder[i];
            }
            return fldrArray;
        }
        /// <summary>
        /// Move relocates the duplicate made by Copy into folder, so the original contact stays
        /// where it was.
        /// </summary>
        public void CopyContact(Outlook.ContactItem contact, Outlook.MAPIFolder folder)
        {
            ((Outlook.ContactItem)contact.Copy()).Move(folder);
        }
        /// <summary>
        /// Walks depth-first, adding each contact-type child before its own descendants. For
        /// example, children A (containing A1) and B give A, A1, B. A child of another item type is
        /// skipped together with everything beneath it.
        /// </summary>
        private static void AddSubFolders(Outlook.MAPIFolder folder, ArrayList folderList)
        {
            if (folder.Folders.Count > 0)
            {
                foreach (Microsoft.Office.Interop.Outlook.MAPIFolder subFolder in folder.Folders)
                {
                    if (subFolder.DefaultItemType == Outlook.OlItemType.olContactItem)
                    {
                        folderList.Add(subFolder);
                        OutlookConnector.AddSubFolders(subFolder, folderList);
                    }
                }
            }
        }
    }
}
