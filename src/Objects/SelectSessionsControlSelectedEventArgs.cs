/*
 * Event argument types that carry a list of selected sessions, one for SessionTransportForReseller
 * items and one for SessionTransport items. Each stores the list reference it is given rather than
 * a copy, and its setter lets a handler replace the list.
 */
using System;
using System.Collections.Generic;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class SelectSessionsControlSelectedEventArgs : EventArgs
    {
        private List<SessionTransportForReseller> _sessionItemList;
        public SelectSessionsControlSelectedEventArgs(List<SessionTransportForReseller> sessionItemList)
        {
            this._sessionItemList = sessionItemList;
        }
        public List<SessionTransportForReseller> SessionItemList
        {
            get { return _sessionItemList; }
            set { _sessionItemList = value; }
        }

    }

    public class SelectVendorSessionControlSelectedEventArgs : EventArgs
    {
        private List<SessionTransport> _sessionItemList;
        public SelectVendorSessionControlSelectedEventArgs(List<SessionTransport> sessionItemList)
        {
            this._sessionItemList = sessionItemList;
        }
        public List<SessionTransport> SessionItemList
        {
            get { return _sessionItemList; }
            set { _sessionItemList = value; }
        }

    }
}
