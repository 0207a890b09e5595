/*
 * Implements a string-to-string dictionary on DictionaryBase that admits only string keys and
 * values of at most 55 characters. The typed indexer and methods forward to the inner Dictionary.
 * DictionaryBase calls the OnValidate, OnInsert, OnSet and OnRemove overrides around those
 * changes, and each override throws ArgumentException when a check fails.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace cysaLin.Objects
{
    public class DictionarySortType : DictionaryBase
    {
        /// <summary>
        /// Reading a key that is not present returns null, as the underlying Hashtable does, rather
        /// than throwing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                return (string)Dictionary[key];
            }
            set
            {
                Dictionary[key] = value;
            }
        }

        /// <summary>
        /// Keys and Values expose the inner collections directly, in the Hashtable's own
        /// unspecified order rather than insertion order.
        /// </summary>
        public ICollection Keys
        {
            get
            {
                return (Dictionary.Keys);
            }
        }

        public ICollection Values
        {
            get
            {
                return (Dictionary.Values);
            }
        }

        /// <summary>
        /// Runs OnValidate and OnInsert before storing, so a 55-character key or value is accepted
        /// and a 56-character one is rejected; a duplicate key throws ArgumentException from the
        /// Hashtable.
        /// </summary>
        public void Add(string key, string value)
        {
            Dictionary.Add(key, value);
        }

        public bool Contains(string key)
        {
            return (Dictionary.Contains(key));
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        //validation method overrides
        protected override void OnInsert(Object key, Object value)
        {
            //we only want string objects
            if (key.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("key must be of type String.", "key");
            else if (((string)key).Length > 55)
                throw new ArgumentException
                    ("key must be no more than 55 characters in length.", "key");

            // A null key or value makes the GetType call throw NullReferenceException rather than
            // ArgumentException.
            if (value.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("value must be of type String.", "value");
            else if (((string)value).Length > 55)
                throw new ArgumentException
                    ("value must be no more than 55 characters in length.", "value");
        }
        /// <summary>
        /// Removal checks only the key; the stored value was already checked when it was added.
        /// </summary>
        protected override void OnRemove(Object key, Object value)
        {
            if (key.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("key must be of type String.", "key");
            else if (((string)key).Length > 55)
                throw new ArgumentException
                    ("key must be no more than 55 characters in length.", "key");
        }
        /// <summary>
        /// Runs when the indexer assigns a value, so replacing an entry is held to the same
        /// 55-character limit as Add; oldValue is not checked.
        /// </summary>
        protected override void OnSet(Object key, Object oldValue,
            Object newValue)
        {
            //we only want string objects
            if (key.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("key must be of type String.", "key");
            else if (((string)key).Length > 55)
                throw new ArgumentException
                    ("key must be no more than 55 characters in length.", "key");

            if (newValue.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("newValue must be of type String.", "newValue");
            else if (((string)newValue).Length > 55)
                throw new ArgumentException
                    ("newValue must be no more than 55 characters in length.", "newValue");
        }
        /// <summary>
        /// DictionaryBase calls this before OnInsert, OnSet and OnRemove, so on those paths the
        /// same checks run twice and either pass may throw.
        /// </summary>
        protected override void OnValidate(Object key, Object value)
        {
            //we only want string objects
            if (key.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("key must be of type String.", "key");
            else if (((string)key).Length > 55)
                throw new ArgumentException
                    ("key must be no more than 55 characters in length.", "key");

            if (value.GetType() != typeof(System.String))
                throw new ArgumentException
                    ("value must be of type String.", "value");
            else if (((string)value).Length > 55)
                throw new ArgumentException
                    ("value must be no more than 55 characters in length.", "value");
        }
    }
}
