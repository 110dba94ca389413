/*
 * The payload encoding of the floating license protocol. A client joins its request fields with
 * Separator and encrypts the text with the secret it shares with the server; the server decrypts
 * with DecryptArray and gets the fields back. Encrypt derives an AES-256 key and an HMAC-SHA256 key
 * from the secret and a random salt (PBKDF2, 1000 iterations), encrypts the UTF-8 text in CBC mode
 * with a random IV, and returns Base64 of salt (16 bytes), IV (16 bytes), cipher text and the HMAC
 * of the three. A payload made with another secret, or changed on the way, fails the HMAC check and
 * throws CryptographicException.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Valdetra.Common
{
    public static class StringCipher
    {
        /// <summary>
        /// Joins the fields of one request before Encrypt and splits them after DecryptArray.
        /// </summary>
        public const string Separator = "|";

        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int MacSize = 32;
        private const int Iterations = 1000;

        public static string Encrypt(string text, string secret)
        {
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
                rng.GetBytes(iv);
            }

            DeriveKeys(secret, salt, out byte[] aesKey, out byte[] macKey);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(aesKey, iv))
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(salt, 0, salt.Length);
                output.Write(iv, 0, iv.Length);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                output.Write(cipher, 0, cipher.Length);
                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    byte[] mac = hmac.ComputeHash(output.ToArray());
                    output.Write(mac, 0, mac.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string[] DecryptArray(string data, string secret)
        {
            byte[] bytes;
            try
            {
                bytes = Convert.FromBase64String(data);
            }
            catch (FormatException ex)
            {
                throw new CryptographicException(ex.Message, ex);
            }
            if (bytes.Length < SaltSize + IvSize + MacSize)
            {
                throw new CryptographicException("The payload is too short.");
            }

            byte[] salt = bytes.Take(SaltSize).ToArray();
            byte[] iv = bytes.Skip(SaltSize).Take(IvSize).ToArray();
            int cipherLength = bytes.Length - SaltSize - IvSize - MacSize;
            DeriveKeys(secret, salt, out byte[] aesKey, out byte[] macKey);
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                byte[] mac = hmac.ComputeHash(bytes, 0, bytes.Length - MacSize);
                if (!mac.SequenceEqual(bytes.Skip(bytes.Length - MacSize)))
                {
                    throw new CryptographicException("The payload was not made with this secret.");
                }
            }

            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, iv))
            {
                byte[] plain = decryptor.TransformFinalBlock(bytes, SaltSize + IvSize, cipherLength);
                return Encoding.UTF8.GetString(plain).Split(new[] { Separator }, StringSplitOptions.None);
            }
        }

        private static void DeriveKeys(string secret, byte[] salt, out byte[] aesKey, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(secret, salt, Iterations))
            {
                aesKey = derive.GetBytes(32);
                macKey = derive.GetBytes(32);
            }
        }
    }
}
