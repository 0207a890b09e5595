using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using cysaLin.Objects;
using cysaLin.SessionsService;

namespace cysaLin.Forms
{
    /// <summary>
    /// The sessions a user may insert as a tree with tick boxes: groups (vendors, categories)
    /// above, sessions below. Ticking a group ticks what is under it. OK hands the ticked
    /// sessions to the window and closes it with OK; Cancel closes it with Cancel.
    /// </summary>
    public abstract class SessionTreeWindow : BaseDialogForm
    {
        protected readonly TreeView treeSessions;
        private readonly Button btnOk;
        private readonly Button btnCancel;

        protected SessionTreeWindow()
        {
            this.Text = Common.MessageBoxTitle + " - Select sessions";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ClientSize = new Size(420, 480);
            this.treeSessions = new TreeView { Name = "treeSessions", CheckBoxes = true, Location = new Point(12, 12), Size = new Size(396, 420) };
            this.treeSessions.AfterCheck += delegate(object sender, TreeViewEventArgs e)
            {
                if (e.Action != TreeViewAction.Unknown)
                {
                    CheckAll(e.Node.Nodes, e.Node.Checked);
                }
            };
            this.btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(240, 444), Size = new Size(80, 26) };
            this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(328, 444), Size = new Size(80, 26) };
            this.btnOk.Click += delegate
            {
                List<SessionTransport> ticked = new List<SessionTransport>();
                Collect(this.treeSessions.Nodes, ticked);
                // The window's owner may close and dispose the window on this event; DialogClose
                // follows it, so the owner has the sessions when it handles the OK.
                this.OnSessionsTicked(ticked);
                this.CloseDialog(DialogResult.OK);
            };
            this.btnCancel.Click += delegate { this.CloseDialog(DialogResult.Cancel); };
            this.Controls.Add(this.treeSessions);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.CancelButton = this.btnCancel;
        }

        /// <summary>
        /// Raises the window's own event with the ticked sessions, in tree order.
        /// </summary>
        protected abstract void OnSessionsTicked(List<SessionTransport> sessions);

        /// <summary>
        /// The session's key, as the session managers key their Sessions lists.
        /// </summary>
        protected virtual string KeyOf(SessionTransport session)
        {
            return session.Session_ID;
        }

        /// <summary>
        /// Adds a group node with the sessions under it; a group with no session is left out.
        /// </summary>
        protected void AddGroup(TreeNodeCollection nodes, string title, IEnumerable<SessionTransport> sessions)
        {
            TreeNode group = new TreeNode(title);
            foreach (SessionTransport session in sessions)
            {
                group.Nodes.Add(new TreeNode(Common.Dirty(session.Title)) { Name = this.KeyOf(session), Tag = session });
            }
            if (group.Nodes.Count > 0)
            {
                nodes.Add(group);
            }
        }

        /// <summary>
        /// Ticks the given sessions (a null list ticks none) and shows the whole tree.
        /// </summary>
        protected void Tick(IEnumerable<SessionTransport> sessions)
        {
            foreach (SessionTransport session in sessions ?? new SessionTransport[0])
            {
                foreach (TreeNode node in this.treeSessions.Nodes.Find(this.KeyOf(session), true))
                {
                    node.Checked = true;
                }
            }
            this.treeSessions.ExpandAll();
        }

        /// <summary>
        /// The categories of a manager's dictionary in their option order.
        /// </summary>
        protected static List<ContentCategory> Sorted(Dictionary<string, ContentCategory> categories)
        {
            return categories.Values.OrderBy(c => c.Option_ID).ToList();
        }

        private static void CheckAll(TreeNodeCollection nodes, bool check)
        {
            foreach (TreeNode node in nodes)
            {
                node.Checked = check;
                CheckAll(node.Nodes, check);
            }
        }

        private static void Collect(TreeNodeCollection nodes, List<SessionTransport> ticked)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked && node.Tag is SessionTransport)
                {
                    ticked.Add((SessionTransport)node.Tag);
                }
                Collect(node.Nodes, ticked);
            }
        }
    }
}
