/*
 * Event arguments that carry a list of MailMergeContact items; the list reference is stored as
 * given, not copied, and can be replaced through ItemList.
 */
using System;
using System.Collections.Generic;

namespace cysaLin.Objects
{
    public class SelectedMailMergerContactEventArgs : EventArgs
    {
        private IList<MailMergeContact> _itemList;
        public SelectedMailMergerContactEventArgs(IList<MailMergeContact> t)
        {
            _itemList = t;
        }
        public IList<MailMergeContact> ItemList
        {
            get { return _itemList; }
            set { _itemList = value; }
        }
    }
}
