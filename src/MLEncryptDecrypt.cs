/*
 * Encrypts and decrypts strings with a shared secret. Both public methods derive a Rijndael key
 * with PBKDF2 (Rfc2898DeriveBytes) from the shared key, using GetKey's output as the salt, so the
 * same shared key produces the same key on both sides. The ciphertext is Base64 of a 4-byte IV
 * length, the IV, and then the encrypted text. GetDecryptString reads that header back through
 * ReadByteArray before it decrypts. Blank input or a blank key returns an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LANVIREN
{
    public class MLEncryptDecrypt
    {
        #region Private Methods
        /// <summary>
        /// Builds the salt text by upper-casing and reversing the input and appending a fixed
        /// suffix, so "abc" gives "CBA" plus the suffix, and blank input gives the suffix alone.
        /// </summary>
        private static string GetKey(string strInput)
        {
            if (string.IsNullOrWhiteSpace(strInput))
            {
                return "SERVICE_KEY_PLACEHOLDER";
            }

            char[] charArray = strInput.ToUpper().ToCharArray();
            Array.Reverse(charArray);

            return new string(charArray) + "SERVICE_KEY_PLACEHOLDER";
        }
        #endregion

        #region Public Methods
        
        public static string GetEncryptedString(string stringToEncrypt, string sharedKey)
        {
            string encrptedString = string.Empty;
            
            if (string.IsNullOrWhiteSpace(stringToEncrypt) || string.IsNullOrWhiteSpace(sharedKey))
            {
                return string.Empty;
            }

            string strEncrptKey = GetKey(sharedKey);

            if (string.IsNullOrWhiteSpace(strEncrptKey))
            {
                return string.Empty;
            }

            RijndaelManaged rm = null;
            try
            {

                Rfc2898DeriveBytes r = new Rfc2898DeriveBytes(sharedKey, Encoding.ASCII.GetBytes(strEncrptKey));
                rm = new RijndaelManaged();
                // RijndaelManaged's default KeySize is 256 bits, so 32 bytes are derived. The IV
                // comes fresh from the instance, so encrypting the same text twice gives different
                // ciphertext.
                rm.Key = r.GetBytes(rm.KeySize / 8);
                ICryptoTransform cryptoTransform = rm.CreateEncryptor(rm.Key, rm.IV);

                using (MemoryStream memStream = new MemoryStream())
                {
                    // Write initialization vector
                    memStream.Write(BitConverter.GetBytes(rm.IV.Length), 0, 4);
                    memStream.Write(rm.IV, 0, rm.IV.Length);

                    using (CryptoStream crStream = new CryptoStream(memStream, cryptoTransform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter stream = new StreamWriter(crStream))
                        {
                            stream.Write(stringToEncrypt);
                        }
                    }
                    // memStream is read only after the CryptoStream is disposed, because disposing
                    // writes the final padded block; reading earlier would lose that block.
                    encrptedString = Convert.ToBase64String(memStream.ToArray());
                }
            }
            finally
            {
                if (rm != null)
                {
                    rm.Clear();
                }
            }

            return encrptedString;
        }

        public static string GetDecryptString(string stringToDecrypt, string sharedKey)
        {
            string decryptString = string.Empty;

            if (string.IsNullOrEmpty(stringToDecrypt) || string.IsNullOrEmpty(sharedKey))
            {
                return decryptString;
            }
            
            string strDeCryptKey = GetKey(sharedKey);

            RijndaelManaged rm = null;

            try
            {
                Rfc2898DeriveBytes r = new Rfc2898DeriveBytes(sharedKey, Encoding.ASCII.GetBytes(strDeCryptKey));
                // Malformed Base64 throws FormatException to the caller, and a wrong key usually
                // surfaces as a CryptographicException during padding removal.
                byte[] memb = System.Convert.FromBase64String(stringToDecrypt);
                using (MemoryStream memStream = new MemoryStream(memb))
                {
                    rm = new RijndaelManaged();
                    rm.Key = r.GetBytes(rm.KeySize / 8);
                    // The IV is consumed before the CryptoStream is created, which leaves the
                    // stream positioned at the first ciphertext byte.
                    rm.IV = ReadByteArray(memStream);
                    ICryptoTransform cryptoTransform = rm.CreateDecryptor(rm.Key, rm.IV);

                    using (CryptoStream cryptoStream = new CryptoStream(memStream, cryptoTransform, CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cryptoStream))
                        {
                            decryptString = sr.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                if (rm != null)
                {
                    rm.Clear();
                }
            }

            return decryptString;
        }

        private static byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[sizeof(int)];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Unable to convert stream to byte array");
            }

            int length = BitConverter.ToInt32(rawLength, 0);
            // Negative lengths and lengths beyond the remaining bytes are rejected, so a corrupt
            // header cannot request an oversized buffer.
            if (length < 0 || length > s.Length - s.Position)
            {
                throw new SystemException("Unable to convert stream to byte array");
            }

            byte[] buffer = new byte[length];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Unable to convert stream to byte array");
            }

            return buffer;
        }
        #endregion
    }
}
