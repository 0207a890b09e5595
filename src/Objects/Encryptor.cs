using System;
using System.Security.Cryptography;
using System.Text;

namespace cysaLin.Objects
{
    /// <summary>
    /// Encrypts a report for the error service: a new AES key encrypts the text, the service's
    /// public RSA key encrypts the AES key. Output: key, IV and text, each Base64, joined by
    /// DELIMITER.
    /// </summary>
    public class Encryptor : CryptHelper
    {
        /// <summary>
        /// The error service's public key.
        /// </summary>
        private const string ServicePublicKey = "<RSAKeyValue><Modulus>2OOURz/ensN2J8wkyLTojpobx+Y/0iQmvH+Cfq1pVwJvUcIVQpt7pbMUwrw2LA2Jp/ylonuC/amMK/4TtpBw6RleMt8lBauuSOOTTy8HOTZnqYym36y9hVt7FGqvVBcn8ZhJFSNdN6SQDblE4tLHlqCkCn1RGwenbWYkrUoaKn8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public string Encrypt(string text)
        {
            using (RijndaelManaged aes = initSymmetricKey())
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                aes.GenerateKey();
                aes.GenerateIV();
                rsa.FromXmlString(ServicePublicKey);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(rsa.Encrypt(aes.Key, USE_OAEP)) + DELIMITER
                    + Convert.ToBase64String(aes.IV) + DELIMITER
                    + Convert.ToBase64String(cipher);
            }
        }
    }
}
