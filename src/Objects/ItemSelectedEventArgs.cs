/*
 * Carries one selected item of any type to event handlers; the item can still be replaced after
 * construction.
 */
using System;
using cysaLin.SessionsService;

namespace cysaLin.Objects
{
    public class ItemSelectedEventArgs<T> : EventArgs
    {
        private T item;

        public ItemSelectedEventArgs(T item)
        {
            this.item = item;
        }

        public T Item
        {
            get { return this.item; }
            set { item = value;  }
        }

    }
}
