using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Forms
{
    /// <summary>
    /// A reseller's vendor sessions: by vendor, then by the vendor's content categories; sessions
    /// with no category of their own by session type. OK raises ResellerSessionSelected with the
    /// ticked sessions, then DialogClose.
    /// </summary>
    public class SelectSessionWindow : SessionTreeWindow
    {
        private readonly string[] sessionTypes;

        public event EventHandler<SelectSessionsControlSelectedEventArgs> ResellerSessionSelected;

        /// <param name="sessionTypes">The names of session types 1, 2, ...</param>
        public SelectSessionWindow(string[] sessionTypes)
        {
            this.sessionTypes = sessionTypes;
        }

        /// <summary>
        /// Builds the tree again and ticks the given sessions.
        /// </summary>
        public void SetDataTreeViewDataSource(List<SessionTransportForReseller> sessions)
        {
            this.treeSessions.Nodes.Clear();
            SessionResellerManager manager = SessionResellerManager.Instance;
            foreach (SessionTransportForReseller vendor in VendorsManager.Instance.VendorTransportResellerList)
            {
                TreeNode vendorNode = new TreeNode(vendor.VendorName);
                List<SessionTransportForReseller> vendorSessions = manager.GetSessionByVendorID(manager.SessionTransportList, Common.String2Int32(vendor.VendorPCID), false);
                foreach (ContentCategory category in Sorted(ContentCategoryManager.Instance.GetCategoriesDict(ContentCategoryManager.Instance.CategoryList, vendor.VendorPCID)))
                {
                    this.AddGroup(vendorNode.Nodes, category.ContentCategoryName, SessionsOf(vendorSessions, 0, category.ContentCategory_ID));
                }
                for (int type = 1; type <= this.sessionTypes.Length; type++)
                {
                    this.AddGroup(vendorNode.Nodes, this.sessionTypes[type - 1], SessionsOf(vendorSessions, type, 0));
                }
                if (vendorNode.Nodes.Count > 0)
                {
                    this.treeSessions.Nodes.Add(vendorNode);
                }
            }
            this.Tick(sessions);
        }

        protected override string KeyOf(SessionTransport session)
        {
            return session.Session_ID + "#" + ((SessionTransportForReseller)session).VendorPCID;
        }

        protected override void OnSessionsTicked(List<SessionTransport> sessions)
        {
            if (this.ResellerSessionSelected != null)
            {
                this.ResellerSessionSelected(this, new SelectSessionsControlSelectedEventArgs(sessions.Cast<SessionTransportForReseller>().ToList()));
            }
        }

        /// <summary>
        /// The sessions of a category (typeID 0), or those of a type that have no category
        /// (conCatID 0), in option order, placeholders ("Empty" codes) left out.
        /// </summary>
        private static List<SessionTransport> SessionsOf(List<SessionTransportForReseller> vendorSessions, int typeID, int conCatID)
        {
            SessionResellerManager manager = SessionResellerManager.Instance;
            // The keys count up from 1 as the option order goes down.
            Dictionary<int, SessionTransportForReseller> sessions = manager.GetSessionDictByTypeID(vendorSessions, typeID, conCatID);
            return sessions.OrderByDescending(p => p.Key).Select(p => p.Value).Where(s => !manager.EmptySessionList.Contains(s)).Cast<SessionTransport>().ToList();
        }
    }
}
