using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Office.Core;
using cysaLin.Forms;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public partial class MailComposer : IWindowStatus, IDisposable
    {
        /// <summary>
        /// The manual reseller's vendor menu on the toolbar, before Help: a popup per vendor with
        /// a button per session; a button's DescriptionText is the session's key, which
        /// submenupopup_Click inserts. The menu is built anew on each call.
        /// </summary>
        private void FillSessionManualMenuSection()
        {
            if (this.commandBar == null)
            {
                return;
            }
            this.menubar = this.commandBar;
            this.RemoveMenuCommandControl(this.menupopup);
            object before = Type.Missing;
            int index = 1;
            foreach (CommandBarControl control in this.menubar.Controls)
            {
                if (control.Caption == MENU_BEFORE)
                {
                    before = index;
                    break;
                }
                index++;
            }
            this.btnmenuaddCaption = "Vendors";
            this.btnmenuAdd = this.menubar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, before, true);
            this.menupopup = (CommandBarPopup)this.btnmenuAdd;
            this.menupopup.Caption = this.btnmenuaddCaption;

            SessionsManualManager manager = SessionsManualManager.Instance;
            // Placeholder sessions ("Empty" codes) are not offered.
            List<string> emptySessions = manager.SessionTransportList.Where(s => manager.isEmptySession(s.Session_Code)).Select(s => s.Session_ID).ToList();
            foreach (DictionaryEntry vendor in this.SortedEntries(VendorsManualManager.Instance.Vendors))
            {
                this.vendorPopup = (CommandBarPopup)this.menupopup.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, true);
                this.vendorPopup.Caption = (string)vendor.Value;
                foreach (DictionaryEntry session in this.SortedEntries(manager.Sessions))
                {
                    string[] key = ((string)session.Key).Split('#');
                    if (key[1] == (string)vendor.Key && !emptySessions.Contains(key[0]))
                    {
                        this.submenupopup = (CommandBarButton)this.vendorPopup.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, true);
                        this.submenupopup.Style = MsoButtonStyle.msoButtonCaption;
                        this.submenupopup.Caption = Common.Dirty(((string)session.Value).Split('#')[0]);
                        this.submenupopup.DescriptionText = (string)session.Key;
                        this.submenupopup.Click += new _CommandBarButtonEvents_ClickEventHandler(this.submenupopup_Click);
                    }
                }
            }
        }

        /// <summary>
        /// The entries of a key-to-title list, by title.
        /// </summary>
        private ArrayList SortedEntries(Hashtable list)
        {
            ArrayList entries = new ArrayList(list);
            entries.Sort(new SessionsComparer());
            return entries;
        }

        /// <summary>
        /// Opens the reseller's select window beside the compose window, the last chosen sessions
        /// ticked. Its events lead to selectSessionWindow_ResellerSessionSelected, then
        /// selectSessionWindow_DialogClose, which insert the ticked sessions.
        /// </summary>
        private void ShowSelectSessionWindowInternal()
        {
            this.selectSessionWindow = new SelectSessionWindow(this.sessionTypes);
            this.selectSessionWindow.ResellerSessionSelected += this.selectSessionWindow_ResellerSessionSelected;
            this.selectSessionWindow.DialogClose += this.selectSessionWindow_DialogClose;
            this.selectSessionWindow.FormClosed += this.SelectSessionWindow_FormClose;
            this.selectSessionWindow.SetDataTreeViewDataSource(this._sessionTransportPreList);
            // Not modal: the caller marks the window as created once this returns, and the
            // handlers close and dispose it, and clear that mark, from within its OK.
            this.selectSessionWindow.Show();
        }

        /// <summary>
        /// The same for the other accounts' SelectVendorSessionWindow.
        /// </summary>
        private void ShowSelectVendorSessionWindowInternal()
        {
            this.selectVendorSessionWindow = new SelectVendorSessionWindow();
            this.selectVendorSessionWindow.SessionSelected += this.SelectVendorSessionWindow_SessionSelected;
            this.selectVendorSessionWindow.DialogClose += this.SelectVendorSessionWindow_DialogClose;
            this.selectVendorSessionWindow.FormClosed += this.SelectVendorSessionWindow_FormClose;
            this.selectVendorSessionWindow.SetDataTreeViewDataSource(this._sessionVendorTransportPreList);
            this.selectVendorSessionWindow.Show();
        }

        /// <summary>
        /// Inserts the reseller's chosen sessions, as ManageVendorSession does; their keys carry
        /// the vendor ("T=N#vendorPCID").
        /// </summary>
        private void ManageResellerSession(List<SessionTransportForReseller> sessions)
        {
            this.ManageVendorSession(sessions);
        }

        /// <summary>
        /// ManageVendorSession's worker: inserts tempSelectedVendorSessions into the mail, then
        /// closes the wait window.
        /// </summary>
        private void ThreadStartAddVendorSession()
        {
            try
            {
                // ManageVendorSession makes the wait window only after starting this thread, so
                // HandleWaitWindow could otherwise find the previous one.
                for (int i = 0; i < 100 && (this.waitWindow == null || !this.waitWindow.Visible); i++)
                {
                    Thread.Sleep(100);
                }
                foreach (SessionTransport session in this.tempSelectedVendorSessions)
                {
                    SessionTransportForReseller resellerSession = session as SessionTransportForReseller;
                    this.AddSession(resellerSession == null ? session.Session_ID : session.Session_ID + "#" + resellerSession.VendorPCID);
                }
            }
            catch (ThreadAbortException tae)
            {
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ThreadStartAddVendorSession ThreadAbortException  :  " + Common.GetFirstException(tae));
            }
            catch (Exception e)
            {
                invocationException = e;
                ApplicationLog.AddFlat(this, LogSource.Exception, "Error in ThreadStartAddVendorSession call   :  " + Common.GetFirstException(invocationException));
            }
            finally
            {
                HandleWaitWindow();
            }
        }
    }
}
