using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Forms
{
    /// <summary>
    /// The sessions of the user's company, by content category, and by group category above
    /// them when the company groups its categories. OK raises SessionSelected with the ticked
    /// sessions, then DialogClose.
    /// </summary>
    public class SelectVendorSessionWindow : SessionTreeWindow
    {
        public event EventHandler<SelectVendorSessionControlSelectedEventArgs> SessionSelected;

        /// <summary>
        /// Builds the tree again and ticks the given sessions.
        /// </summary>
        public void SetDataTreeViewDataSource(List<SessionTransport> sessions)
        {
            this.treeSessions.Nodes.Clear();
            string pcid = LoginManager.Instance.ParentCompany_ID.ToString();
            List<ContentCategory> categories = Sorted(ContentCategoryManager.Instance.GetCategoriesDict(ContentCategoryManager.Instance.CategoryList, pcid));
            GroupContentCategoryManager groups = GroupContentCategoryManager.Instance;
            if (groups.IsGroupCategoryActive)
            {
                foreach (GroupContentCategory group in groups.GroupCategoryList)
                {
                    TreeNode groupNode = new TreeNode(group.GroupCategoryName);
                    foreach (ContentCategory category in Sorted(groups.GetCategoriesDict(group.ContentCategories.ToList(), pcid)))
                    {
                        this.AddGroup(groupNode.Nodes, category.ContentCategoryName, SessionsOf(category));
                        categories.RemoveAll(c => c.ContentCategory_ID == category.ContentCategory_ID);
                    }
                    if (groupNode.Nodes.Count > 0)
                    {
                        this.treeSessions.Nodes.Add(groupNode);
                    }
                }
            }
            // Categories in no group stand on their own.
            foreach (ContentCategory category in categories)
            {
                this.AddGroup(this.treeSessions.Nodes, category.ContentCategoryName, SessionsOf(category));
            }
            this.Tick(sessions);
        }

        protected override void OnSessionsTicked(List<SessionTransport> sessions)
        {
            if (this.SessionSelected != null)
            {
                this.SessionSelected(this, new SelectVendorSessionControlSelectedEventArgs(sessions));
            }
        }

        /// <summary>
        /// The category's sessions in option order, placeholders ("Empty" codes) left out.
        /// </summary>
        private static List<SessionTransport> SessionsOf(ContentCategory category)
        {
            SessionsManager manager = SessionsManager.Instance;
            // The keys count down from 100 as the option order goes down.
            Dictionary<int, SessionTransport> sessions = manager.GetSessionDict(manager.SessionTransportList, 0, category.ContentCategory_ID);
            return sessions.OrderBy(p => p.Key).Select(p => p.Value).Where(s => !manager.EmptySessionList.Contains(s)).ToList();
        }
    }
}
