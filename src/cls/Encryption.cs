using System;
using System.Security.Cryptography;
using System.Text;

namespace ContactsImport.cls
{
    /// <summary>
    /// The hashing and ciphers the contacts web service expects: the user id is sent as its MD5,
    /// the login goes out RSA-encrypted with the service's public key, and the login's answer comes
    /// back AES-encrypted under a key derived from that same public key text.
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// The public half of the service's RSA key pair.
        /// </summary>
        public const string publicXML = "<RSAKeyValue><Modulus>txZuO5ot0A3erDEdpJQijMNQA2YHBW9QtlmL/ZrklsglHn0WfzBqLYv8ZQoJ+bD6+8MxnxttMAGQt+7C2bGvzF79VvbzKQDPQchihOnEHyaBVJkVin1Aw8QAauvchZ/ANiCBEAuzzcGDwnG/dBY6SOGQQZwPG+1xEu5qaYZuUz0VC8tnwCBOcUv2l7XoTv/UB3LO6tPd9xN4Blgnlrk5L3ysAE3AKDsROaLYrfbKqI1yqN41j7Gc4HbGhHpXO7MTqrT0ClgISymDb1yARfPiH9W/RMbl+SfRI1lPb02ShegP3N1YJ8OHkOxlWaw7IsH/Zku1EiS9Vs7nYiuh4gm8yw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string MD5Encrypt(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Base64 of the UTF-8 text encrypted with publicXML (PKCS#1 v1.5 padding).
        /// </summary>
        public static string RSAEncrypt(string text)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicXML);
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), false));
            }
        }

        /// <summary>
        /// AES-CBC with the SHA-256 of the key as key and its MD5 as IV; returns the UTF-8 text.
        /// </summary>
        public static string AESDecrypt(byte[] data, string key)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(key);
            using (Aes aes = Aes.Create())
            {
                using (SHA256 sha = SHA256.Create()) aes.Key = sha.ComputeHash(bytes);
                using (MD5 md5 = MD5.Create()) aes.IV = md5.ComputeHash(bytes);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
