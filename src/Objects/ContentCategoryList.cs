/*
 * A serializable Dictionary from string to string, adding no members of its own.
 */
using System;
using System.Collections.Generic;

namespace cysaLin.Objects
{
    [Serializable]
    public class ContentCategoryList : Dictionary<string, string>
    {

    }
}
