/*
 * Event arguments that carry a list of MailMergeGroupContacts items; the constructor keeps the
 * given list reference without copying it, and ItemList can replace it.
 */
using System;
using System.Collections.Generic;

namespace cysaLin.Objects
{
    public class SelectedMailMergerGroupContactEventArgs : EventArgs
    {
        private IList<MailMergeGroupContacts> _itemList;
        public SelectedMailMergerGroupContactEventArgs(IList<MailMergeGroupContacts> t)
        {
            _itemList = t;
        }
        public IList<MailMergeGroupContacts> ItemList
        {
            get { return _itemList; }
            set { _itemList = value; }
        }
    }
}
