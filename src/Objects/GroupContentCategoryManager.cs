/*
 * Fetches group content categories for the logged-in session from a remote sessions web service
 * and holds them in one lazily created shared instance. Construction loads the category list, asks
 * the service whether group categories are active, and loads the list a second time only when they
 * are. Each load empties the list and refills it from the array returned by the service. Helper
 * methods filter content categories by parent company, sort them by numeric option id and turn
 * them into dictionaries keyed by that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class GroupContentCategoryManager
    {
        private GroupContentCategoryList grCategoriesList;
        /// <summary>
        /// Created on first read of Instance; the setter can replace it or set it to null.
        /// </summary>
        private static GroupContentCategoryManager instance;
        private Dictionary<string, string> grCategoryNameIDList = new Dictionary<string, string>();
        private List<GroupContentCategory> grCatList;
        /// <summary>
        /// Stays false until the service answers; a cancelled request leaves the previous value.
        /// </summary>
        private bool isGroupCategoryActive;
        /// <summary>
        /// Last array returned by the service; stays null until a call returns a
        /// GroupContentCategory array.
        /// </summary>
        private GroupContentCategory[] grCategoriesArray;

        /// <summary>
        /// The second load runs only after the active flag is known, so an inactive setup keeps the
        /// result of the first load.
        /// </summary>
        private GroupContentCategoryManager()
        {
            grCategoriesList = new GroupContentCategoryList();
            grCatList = new List<GroupContentCategory>();

            //Initialize
            LoadGroupCatListFromWebservice();
            CheckIsGroupCategoryActiveFromWebservice();
            if (IsGroupCategoryActive)
            {
                LoadGroupCatListFromWebservice();
            }
        }

        public static GroupContentCategoryManager Instance
        {
            get
            {
                // The first read performs the constructor's web service calls, so it waits on the
                // network.
                if (instance == null)
                {
                    instance = new GroupContentCategoryManager();
                }
                return instance;
            }
            // Setting null makes the next read build a fresh instance and fetch everything again.
            set { instance = value; }
        }

        private void CheckIsGroupCategoryActiveFromWebservice()
        {
            SessionsService.SessionsService lClient = new SessionsService.SessionsService();
            lClient.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_SessionsService;

            WebRequestManager wrm = new WebRequestManager();
            try
            {
                // The current login session id from LoginManager is sent with the request.
                object obj = wrm.PerformRequest(lClient, "IsGroupCategoryActive", new Object[] {
                                                    LoginManager.Instance.LoginSession_ID});
                // Unboxing throws InvalidCastException if the result is not a bool; only a user
                // cancellation is caught here.
                isGroupCategoryActive = (bool)obj;
            }
            catch (Exceptions.CanceledByUserException)
            {
            }
        }

        private void LoadGroupCatListFromWebservice()
        {
            // Both lists are emptied before the request, so a failed request never leaves stale
            // list entries mixed with new ones.
            grCategoriesList.Clear();
            grCatList.Clear();

            SessionsService.SessionsService lClient = new SessionsService.SessionsService();
            lClient.Url = Properties.Settings.Default.BASE_URL + Properties.Settings.Default.URL_SessionsService;

            WebRequestManager wrm = new WebRequestManager();
            try
            {
                object obj = wrm.PerformRequest(lClient, "GetAllGroupCategories", new Object[] { 
                                                    LoginManager.Instance.LoginSession_ID});
                // The as cast gives null for any other result type; if the request is cancelled,
                // the earlier array is kept and copied into the list again.
                grCategoriesArray = obj as GroupContentCategory[];
            }
            catch (Exceptions.CanceledByUserException)
            {
            }

            if (grCategoriesArray != null)
            {
                for (int i = 0; i < grCategoriesArray.Length; i++)
                {
                    grCatList.Add(grCategoriesArray[i]);
                }
            }
        }

        public Dictionary<string, ContentCategory> GetCategoriesDict(List<ContentCategory> aList)
        {

            Dictionary<string, ContentCategory> dictCategory = new Dictionary<string, ContentCategory>();

            // Sorting is ascending by id, so reversing gives descending order; this overload also
            // reorders the caller's list in place.
            List<ContentCategory> sorted = SortCategoryListByOptionOrder(aList);
            sorted.Reverse();

            foreach (ContentCategory item in sorted)
            {
                string key = item.Option_ID.ToString();
                // Duplicate ids keep only the first item met; ids 1, 3, 3 become 3, 3, 1 after
                // sorting and reversing, giving keys "3" and "1".
                if (!dictCategory.ContainsKey(key))
                {
                    dictCategory.Add(item.Option_ID.ToString(), item);
                }
            }

            return dictCategory;
        }

        public Dictionary<string, ContentCategory> GetCategoriesDict(List<ContentCategory> aList, string pcid)
        {

            Dictionary<string, ContentCategory> dictCategory = new Dictionary<string, ContentCategory>();

            // The filter returns a new list, so this overload leaves the caller's list in its
            // original order.
            var c = FindContentCategoryByParentCompanyID(aList, pcid);
            List<ContentCategory> sorted = SortCategoryListByOptionOrder(c);
            sorted.Reverse();

            foreach (ContentCategory item in sorted)
            {
                string key = item.Option_ID.ToString();
                if (!dictCategory.ContainsKey(key))
                {
                    dictCategory.Add(item.Option_ID.ToString(), item);
                }
            }

            return dictCategory;
        }



        private List<ContentCategory> FindContentCategoryByParentCompanyID(List<ContentCategory> fList, string pcid)
        {
            return fList.FindAll(delegate(ContentCategory e)
            {
                // Both sides are converted to int, so a pcid of "07" matches a parent company id
                // of 7; text that is not numeric throws FormatException.
                return Convert.ToInt32(e.ParentCompany_ID) == Convert.ToInt32(pcid);
            });
        }

        private List<ContentCategory> GetContentCategoryListByGroupCategoryID(List<GroupContentCategory> gList, string groupCategoryId)
        {
            var c = gList.Find(delegate(GroupContentCategory item)
            {
                return (item.GroupCategoryId == Convert.ToInt32(groupCategoryId));
            }).ContentCategories;

            // ToList copies the group's categories into a new list, so sorting the result does not
            // change the group.
            return c.ToList();
        }
        public List<ContentCategory> SortCategoryListByOptionOrder(List<ContentCategory> aList)
        {
            aList.Sort(delegate(ContentCategory c1, ContentCategory c2)
                {
                    // Ids are compared as integers, so "10" sorts after "9" instead of before it.
                    return Convert.ToInt32(c1.Option_ID).CompareTo(Convert.ToInt32(c2.Option_ID));
                });

            return aList;
        }

        public GroupContentCategoryList GroupCategoriesList
        {
            get { return grCategoriesList; }
        }

        /// <summary>
        /// Returns the stored array itself, so callers see whatever the latest load put there.
        /// </summary>
        public GroupContentCategory[] GroupCategoriesArray
        {
            get { return grCategoriesArray; }
        }

        public List<GroupContentCategory> GroupCategoryList
        {
            get { return grCatList; }
        }

        public Dictionary<string, string> GroupCategoryNameIDList
        {
            get { return grCategoryNameIDList; }
        }

        public bool IsGroupCategoryActive
        {
            get { return isGroupCategoryActive; }
        }
    }
}
