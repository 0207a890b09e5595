/*
 * Loads the content categories once from the sessions web service and keeps them in a lazily
 * created shared instance. The private constructor fetches the category array and fills a raw list
 * and a name-to-ID list. It then builds a dictionary from each name to its comma-separated IDs, so
 * the two loads must run in that order. Callers read these collections through properties, or turn
 * a category list into a dictionary keyed by Option_ID, optionally filtered by parent company.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using cysaLin;
using System.Runtime.CompilerServices;
using cysaLin.Exceptions;

namespace cysaLin.Objects
{
    public class ContentCategoryManager
    {
        /// <summary>
        /// Name-to-ID list filled from each category's ToString text and ContentCategory_ID.
        /// </summary>
        private ContentCategoryList categoriesList;

        /// <summary>
        /// Shared instance, created on the first Instance read and replaceable through the setter.
        /// </summary>
        private static ContentCategoryManager instance;
        private List<cysaLin.SessionsService.ContentCategory> ccList;
        private cysaLin.SessionsService.ContentCategory[] categoriesArray;
        /// <summary>
        /// Maps each category name to all IDs carrying that name, joined by commas; built by
        /// LoadCategoryNameID.
        /// </summary>
        private Dictionary<string, string> categoryNameIDList = new Dictionary<string,string>();

        private ContentCategoryManager()
        {
            this.categoriesList = new ContentCategoryList();
            ccList = new List<cysaLin.SessionsService.ContentCategory>();
            // Runs before LoadCategoryNameID, which reads categoriesArray and categoriesList as
            // filled here.
            this.LoadCatListFromWebservice();
            LoadCategoryNameID();
        }

        public static ContentCategoryManager Instance
        {
            // Synchronized, so concurrent first reads create the instance, and call the web
            // service, only once. Setting null makes the next read build a new instance and
            // reload.
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                if (ContentCategoryManager.instance == null)
                    ContentCategoryManager.instance = new ContentCategoryManager();

                return ContentCategoryManager.instance;
            }
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                ContentCategoryManager.instance = value;
            } 
        }

        private void LoadCatListFromWebservice()
        {
            ApplicationLog.Add(this, LogSource.Method, "Enter ContentCategoryManager.LoadSalutationsFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Enter ContentCategoryManager.LoadSalutationsFromWebservice()");
            this.categoriesList.Clear();

            SessionsService.SessionsService sessionsService = new SessionsService.SessionsService();
            sessionsService.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_SessionsService;

            WebRequestManager webRequestManager = new WebRequestManager();
            // A user cancel is swallowed, so categoriesArray stays null, every collection stays
            // empty and LoadCategoryNameID does nothing.
            try
            {
                // Sends the current login session ID as the only argument; any result that is not
                // a ContentCategory array becomes null through the as cast.
                this.categoriesArray = webRequestManager.PerformRequest(sessionsService, "GetAllCategories", new object[] { LoginManager.Instance.LoginSession_ID }) as SessionsService.ContentCategory[];
            }
            catch (CanceledByUserException)
            {
            }
            if (this.categoriesArray != null)
            {
                for (int i = 0; i < this.categoriesArray.Length; i++)
                {
                    ccList.Add(this.categoriesArray[i]);
                    // One entry per category name; LoadCategoryNameID collects the name's IDs.
                    this.categoriesList[this.categoriesArray[i].ToString()] = this.categoriesArray[i].ContentCategory_ID.ToString();
                }
            }
            
            ApplicationLog.Add(this, LogSource.Method, "Exit ContentCategoryManager.LoadSalutationsFromWebservice()");
            ApplicationLog.AddFlat(this, LogSource.Method, "Exit ContentCategoryManager.LoadSalutationsFromWebservice()");
        }

        private void LoadCategoryNameID()
        {
            if (categoriesArray != null)
            {
                foreach (KeyValuePair<string, string> pair in this.CategoriesList)
                {
                    string ccids = string.Empty;
                    for (int i = 0; i < categoriesArray.Length; i++)
                    {
                        // Names match case-insensitively, so entries that differ only in letter
                        // case share one ID string.
                        if (categoriesArray[i].ToString().ToLower().Equals(pair.Key.ToLower()))
                        {
                            // Each matched ID gets a trailing comma; for example, IDs 3 and 7
                            // under one name build "3,7,", which the trim below turns into "3,7".
                            ccids = ccids + categoriesArray[i].ContentCategory_ID + ",";
                        }
                    }

                    //remove comma from ccids
                    ccids = ccids.Substring(0, ccids.Length - 1);
                    //add category name and ccid 
                    categoryNameIDList.Add(pair.Key, ccids);
                }
            }
        }

        /// <summary>
        /// Sorts the caller's list in place by Option_ID, reverses it to descending order, and
        /// keeps the first category seen for each Option_ID. For duplicate Option_IDs, the one that
        /// sorted last in ascending order is kept; for example, Option_IDs 2, 5, 2 give the keys
        /// "5" and "2".
        /// </summary>
        public Dictionary<string, SessionsService.ContentCategory> GetCategoriesDict(List<SessionsService.ContentCategory> aList)
        {
            Dictionary<string, SessionsService.ContentCategory> valuePairs = new Dictionary<string, SessionsService.ContentCategory>();
            List<SessionsService.ContentCategory> sortedList = SortCategoryListByOptionOrder(aList);
            sortedList.Reverse();
            foreach (SessionsService.ContentCategory sc in sortedList)
            {
                string key = sc.Option_ID.ToString();
                if (!valuePairs.ContainsKey(key))
                {
                    valuePairs.Add(sc.Option_ID.ToString(), sc);
                }
            }
            return valuePairs;
        }

        /// <summary>
        /// Works like the other overload but first filters to the given parent company; the filter
        /// returns a new list, so the caller's list is not reordered.
        /// </summary>
        public Dictionary<string, SessionsService.ContentCategory> GetCategoriesDict(List<SessionsService.ContentCategory> aList, string pcid)
        {
            Dictionary<string, SessionsService.ContentCategory> valuePairs = new Dictionary<string, SessionsService.ContentCategory>();
            List<SessionsService.ContentCategory> finiteList = FindContentCategoryByParentCompanyID(aList, pcid);
            List<SessionsService.ContentCategory> sortedList = SortCategoryListByOptionOrder(finiteList);
            sortedList.Reverse();
            foreach (SessionsService.ContentCategory sc in sortedList)
            {
                string key = sc.Option_ID.ToString();
                if (!valuePairs.ContainsKey(key))
                {
                    valuePairs.Add(sc.Option_ID.ToString(), sc);
                }
            }
            return valuePairs;
        }

        private List<SessionsService.ContentCategory> FindContentCategoryByParentCompanyID(List<SessionsService.ContentCategory> fList, string pcid)
        {
            // Both IDs are compared as integers; a null pcid converts to 0, and non-numeric text
            // throws FormatException.
            return fList.FindAll(delegate(SessionsService.ContentCategory c) { return Convert.ToInt32(c.ParentCompany_ID) == Convert.ToInt32(pcid); });
        }

        public List<SessionsService.ContentCategory> SortCategoryListByOptionOrder(List<SessionsService.ContentCategory> aList)
        {
            // Sorts the passed list itself and returns that same instance, not a copy.
            aList.Sort(delegate(SessionsService.ContentCategory c1, SessionsService.ContentCategory c2) 
            { 
                return Convert.ToInt32(c1.Option_ID).CompareTo(Convert.ToInt32(c2.Option_ID)); 
            });
            return aList; 
        }

        public ContentCategoryList CategoriesList
        {
            get { return this.categoriesList; }
        }

        public SessionsService.ContentCategory[] CategoriesArray
        {
            get { return categoriesArray; }
        }

        public List<SessionsService.ContentCategory> CategoryList
        {
            get { return this.ccList; }
        }
       
        public Dictionary<string, string> CategoryNameIDList
        {
            get { return categoryNameIDList; }
        }
    }
}
