/*
 * Serializable dictionary from string keys to string values, adding no members.
 */
namespace cysaLin.Objects {
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class GroupContentCategoryList : Dictionary<string, string> {

    }

}
