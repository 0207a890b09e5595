/*
 * Loads email campaign templates from the campaign template web service and indexes them three
 * ways: a Hashtable from template ID to title, a list of the returned records, and a dictionary
 * from template ID to its distinct contact lists. The EmailCampaignManager constructor fills all
 * three by calling LoadEmailCampaignListFromWebservice, which clears them first, so each call
 * replaces the previous result. EmailCampaignSelected only groups values that describe a chosen
 * campaign and its recipients.
 */
using System;
using System.Collections.Generic;
using cysaLin.CampaignTemplateService;
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using cysaLin.Exceptions;

namespace cysaLin.Objects
{
    [Serializable]
    public class EmailCampaignList : Hashtable
    {
        public EmailCampaignList()
        {

        }

        /// <summary>
        /// Deserialization constructor, needed because Hashtable implements ISerializable; without
        /// it a serialized EmailCampaignList could not be read back.
        /// </summary>
        protected EmailCampaignList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    class EmailCampaignManager
    {
        EmailCampaignList emailCampaignTemplates=new EmailCampaignList();
        public EmailCampaignList EmailCampaignTemplates
        {
            get { return emailCampaignTemplates; }
            set { emailCampaignTemplates = value; }
        }

        List<CampaignTemptaeWithContacts> campaignTemptaeWithContactsList = new List<CampaignTemptaeWithContacts>();
        public List<CampaignTemptaeWithContacts> CampaignTemptaeWithContactsList
        {
            get { return campaignTemptaeWithContactsList; }
            set { campaignTemptaeWithContactsList = value; }
        }

        Dictionary<int, List<ContactList>> contactListDict = new Dictionary<int, List<ContactList>>();
        public Dictionary<int, List<ContactList>> ContactListDict
        {
            get { return contactListDict; }
            set { contactListDict = value; }
        }
        /// <summary>
        /// Construction makes a web service call, so creating a manager blocks until the request
        /// returns and can throw.
        /// </summary>
        public EmailCampaignManager()
        {
            LoadEmailCampaignListFromWebservice();
        }

        public void LoadEmailCampaignListFromWebservice()
        {
            CampaignTemptaeWithContacts[] campaignTemptaeWithContacts = null;
            // The template table, CampaignTemptaeWithContactsList and ContactListDict are cleared,
            // so a reload lists each campaign once, with its current contact lists.
            emailCampaignTemplates.Clear();
            campaignTemptaeWithContactsList.Clear();
            contactListDict.Clear();
            CampaignTemplateService.CampaignTemplateService service = new CampaignTemplateService.CampaignTemplateService();
            // The endpoint is the configured base URL followed by the service path, joined with no
            // separator added.
            service.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_CampaignTemplateService;

            //special exception handling in Outlook add-in
            WebRequestManager manager = new WebRequestManager();
            // A user cancellation leaves the array null, so the three collections stay empty; any
            // other exception leaves the method and skips the log entries.
            try
            {
                //call webmethod to get campaign templates
                campaignTemptaeWithContacts = manager.PerformRequest(service, "GetEmailCampaignList", new object[] { LoginManager.Instance.LoginSession_ID }) as CampaignTemptaeWithContacts[];
            }
            catch (CanceledByUserException)
            {
                //do nothing
            }


            //check to see if call was successful
            if (campaignTemptaeWithContacts != null)
            {
                for (int index = 0; index < campaignTemptaeWithContacts.Length; index++)
                {
                    // Hashtable.Add throws ArgumentException on a repeated CampaignTemplateID,
                    // which stops the loop with the earlier records already added.
                    emailCampaignTemplates.Add(campaignTemptaeWithContacts[index].CampaignTemplateID,
                        campaignTemptaeWithContacts[index].CampaignTemplateTitle.ToString());
                    campaignTemptaeWithContactsList.Add(campaignTemptaeWithContacts[index]);
                    AddContactLists(campaignTemptaeWithContacts[index]);
                  
                }
            }

            //write message to log
            ApplicationLog.Add(
                this,
                LogSource.Method,
                "Exit CampaignTemplateManager.LoadCampaignTemplateListFromWebservice()"
                );

            ApplicationLog.AddFlat(
                this,
                LogSource.Method,
                "Exit CampaignTemplateManager.LoadCampaignTemplateListFromWebservice()"
                );

        }
        /// <summary>
        /// Copies the template's contact lists without duplicates, as judged by ContactList.Equals,
        /// and stores them under the template ID. Only the first call for an ID is kept; a later
        /// call with the same ID builds the list and then discards it. During a load this cannot
        /// happen, because the Hashtable.Add above throws first on a repeated ID.
        /// </summary>
        public void AddContactLists(CampaignTemptaeWithContacts ctd)
        {
            List<ContactList> contactList = new List<ContactList>();
            foreach (ContactList cl in ctd.ContactList)
            {
                if (!contactList.Contains(cl))
                {
                    contactList.Add(cl);
                }
            }
            if (!contactListDict.ContainsKey(ctd.CampaignTemplateID))
            {
                contactListDict.Add(ctd.CampaignTemplateID, contactList);
            }
        }
    }
    
    public class EmailCampaignSelected
    {
        public bool EmailCampaignType;
        public int CampaignId;
        public CampaignTemptaeWithContacts SelectCampaignTemplatesDetail;
        public List<MailMergeContact> SelectedMailMergeContact;
        public List<MailMergeGroupContacts> SelectedMailMergeGroupContact;
       
    }
}
