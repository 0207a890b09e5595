/*
 * A serializable Hashtable under its own name, adding no members.
 */
using System;
using System.Collections;

namespace cysaLin.Objects
{
    [Serializable] public class SessionsList : Hashtable
    {
             
    }
}
