/*
 * Base class that supplies shared constants and a factory for a Rijndael cipher with a 256-bit
 * key, CBC mode and PKCS7 padding.
 */
using System.Security.Cryptography;
using System.Security;

namespace cysaLin.Objects
{
    public class CryptHelper
    {
        protected const int SYMMETRIC_KEY_LENGTH = 256;
        protected const bool USE_OAEP = false;
        public const char DELIMITER = '|';

        protected static RijndaelManaged initSymmetricKey()
        {
            return new RijndaelManaged()
            {
                KeySize = SYMMETRIC_KEY_LENGTH,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };
        }
    }
}
