using System;
using System.Collections; 
using System.Collections.Generic; 
using cysaLin.CampaignTemplateService; 

namespace cysaLin.Objects
{
    /// <summary>
    /// Keys and values are untyped objects, so callers must cast what they take out.
    /// </summary>
    [Serializable]
    public class CampaignTemplateList: Hashtable
    {
        public CampaignTemplateList()
        {
            
        }
    }

    /// <summary>
    /// Holds the selected campaign template and the selected mail merge contacts and groups.
    /// </summary>
    public class CampaignTemplateSelected
    {
        /// <summary>
        /// These public fields stay null until a caller assigns them.
        /// </summary>
        public CampaignTemplatesDetail SelectCampaignTemplatesDetail;
        public List<MailMergeContact> SelectedMailMergeContact;
        public List<MailMergeGroupContacts> SelectedMailMergeGroupContact;
    }
}
