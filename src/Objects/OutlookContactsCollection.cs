/*
 * Builds an in-memory list of Outlook contacts that have a non-empty Email1Address, read once at
 * construction. The parameterless constructor scans the default contacts folder and, recursively,
 * its contact-type subfolders; the folder constructor scans only the folder it is given. After
 * construction the members forward to an ArrayList, so later changes in Outlook are not reflected.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
    public class OutlookContactsCollection : ICollection, IList
    {
        /// <summary>
        /// Holds the contacts found at construction; Add, Insert and the indexer setter accept any
        /// object, so later entries need not be contacts.
        /// </summary>
        ArrayList items = new ArrayList();

        public OutlookContactsCollection()
        {
            Outlook.MAPIFolder folder = cysaLin.Objects.OutlookConnector.GetContactsDefaultFolder();
            ProcessFolder(folder);
        }

        public OutlookContactsCollection(Outlook.MAPIFolder folder)
        {
            ProcessFolder(folder, false);
        }

        /// <summary>
        /// Outlook collections are 1-based, so the loops run from 1 to Count inclusive. When
        /// recursive is true, each contact-type child goes through the one-argument overload, which
        /// recurses again. Children of other types are skipped along with their subtrees.
        /// </summary>
        void ProcessFolder(Outlook.MAPIFolder folder, Boolean recursive)
        {
            for (var i = 1; i <= folder.Items.Count; i++)
            {
                var item = folder.Items[i];
                if (item is Outlook.ContactItem)
                {
                    Outlook.ContactItem contact = item as Outlook.ContactItem;
                    if (contact != null)
                    {
                        string email = contact.Email1Address;
                        if (email != null && email.Length > 0)
                        {
                            items.Add(item);
                        }
                    }
                }
            }
            if (recursive)
            {
                for (var i = 1; i <= folder.Folders.Count; i++)
                {
                    if (folder.Folders[i].DefaultItemType == Outlook.OlItemType.olContactItem)
                    {
                        ProcessFolder(folder.Folders[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Shorthand for a recursive scan, used both by the parameterless constructor and by the
        /// recursion itself.
        /// </summary>
        void ProcessFolder(Outlook.MAPIFolder folder)
        {
            ProcessFolder(folder, true);
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion
        /// <summary>
        /// Returns false here, as IsFixedSize does, because every mutator forwards to the
        /// ArrayList.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public object this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public void Insert(int index, object value)
        {
            items.Insert(index, value);
        }

        public void Remove(object value)
        {
            items.Remove(value);
        }

        public bool Contains(object value)
        {
            return items.Contains(value);
        }

        public void Clear()
        {
            items.Clear();
        }

        public int IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        public int Add(object value)
        {
            return items.Add(value);
        }

        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            items.CopyTo(array, index);
        }


        /// <summary>
        /// Returns the inner list's sync root; because IsSynchronized is false, callers that share
        /// the collection across threads must lock on it themselves.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return items.SyncRoot;
            }
        }
    }
}
