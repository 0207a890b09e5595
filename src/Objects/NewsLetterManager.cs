using System;

namespace cysaLin.Objects
{
    public class NewsLetterManager
    {
        public static string getNewsLetterInMailBody() { throw new NotImplementedException(); }
    }
}
