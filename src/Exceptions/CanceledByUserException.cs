using System;

namespace cysaLin.Exceptions
{
    /// <summary>
    /// The user cancelled a wait window; the operation it stood for did not finish.
    /// </summary>
    public class CanceledByUserException : Exception
    {
        public CanceledByUserException()
            : base("Canceled by user.")
        {
        }
    }
}
