using System;
using System.Collections;

namespace cysaLin.Objects
{
    /// <summary>
    /// Orders session entries (DictionaryEntry of key and title) by title, ignoring case.
    /// </summary>
    public class SessionsComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare((string)((DictionaryEntry)x).Value, (string)((DictionaryEntry)y).Value, StringComparison.OrdinalIgnoreCase);
        }
    }
}
