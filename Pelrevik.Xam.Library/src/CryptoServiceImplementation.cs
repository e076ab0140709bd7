/*
 * Implements ICryptoService on the platform: HMAC-SHA1 hashing of strings or raw bytes, and AES
 * string encryption and decryption with key and IV derived from a pass phrase. Initialize
 * registers the class with the Xamarin.Forms DependencyService so shared code can resolve it
 * through the interface. Encryption and decryption each call GetDeriveBytes and repeat the same
 * setup steps in the same order, so changing either side alone makes previously produced
 * ciphertext undecryptable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library
{
    public sealed class CryptoServiceImplementation : ICryptoService
    {
        private readonly Encoding DefaultEncoding = Encoding.UTF8;
        /// <summary>
        /// Registration maps ICryptoService to this class so DependencyService.Get returns this
        /// implementation.
        /// </summary>
        public static void Initialize()
        {
            new CryptoServiceImplementation();
            DependencyService.Register<ICryptoService, CryptoServiceImplementation>();
        }

        #region ICryptoService

        public string ComputeHmacShaHash(string salt, string data)
        {
            byte[] saltBytes = DefaultEncoding.GetBytes(salt);
            using (var myhmacsha1 = new HMACSHA1(saltBytes))
            {
                byte[] inputBytes = DefaultEncoding.GetBytes(data);
                byte[] hash = myhmacsha1.ComputeHash(inputBytes);
                // BitConverter yields text such as "AB-01-FF"; dropping the dashes and lowering
                // gives "ab01ff", so the 20-byte SHA-1 MAC becomes 40 hex characters.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        public byte[] ComputeHmacShaHash(byte[] salt, byte[] data)
        {
            using (var myhmacsha1 = new HMACSHA1(salt))
                return myhmacsha1.ComputeHash(data);
        }

        public string EncryptStringAes(string plainSourceStringToEncrypt, string passPhrase)
        {
            Rfc2898DeriveBytes mrfc2898DeriveBytes = GetDeriveBytes(passPhrase);

            using (AesManaged aes = new AesManaged())
            {
                // AES allows only a 128-bit block, so this yields 128 and the IV taken below is 16
                // bytes.
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                aes.KeySize = 128;
                // KeySize is 128 bits, so 16 derived bytes form the key.
                aes.Key = mrfc2898DeriveBytes.GetBytes(aes.KeySize / 8);
                mrfc2898DeriveBytes.Reset();
                // DecryptStringAes repeats this exact sequence, Reset included, to rebuild the
                // same key and IV.
                aes.IV = mrfc2898DeriveBytes.GetBytes(aes.BlockSize / 8);
                ICryptoTransform encryptTransform = aes.CreateEncryptor(aes.Key, aes.IV);
                using (MemoryStream resultsStream = new MemoryStream())
                {
                    // Disposing the CryptoStream writes the final padded block, so the buffer is
                    // read only after both usings close.
                    using (CryptoStream aesStream = new CryptoStream(resultsStream, encryptTransform, CryptoStreamMode.Write))
                    using (StreamWriter plainSourceStream = new StreamWriter(aesStream, DefaultEncoding))
                        plainSourceStream.Write(plainSourceStringToEncrypt);

                    //Return encrypted string
                    return Convert.ToBase64String(resultsStream.ToArray());
                }
            }
        }

        private static byte[] GetKey(byte[] suggestedKey, SymmetricAlgorithm p)
        {
            System.Collections.Generic.List<byte> kList = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < p.LegalKeySizes[0].MinSize; i += 8)
            {
                kList.Add(suggestedKey[(i / 8) % suggestedKey.Length]);
            }
            return kList.ToArray();
        }

        public string DecryptStringAes(string base64StringToDecrypt, string passPhrase)
        {
            // Null or empty input or pass phrase returns an empty string instead of throwing;
            // malformed Base64 still throws from FromBase64String.
            if (String.IsNullOrEmpty(base64StringToDecrypt))
                return string.Empty;

            if (String.IsNullOrEmpty(passPhrase))
                return string.Empty;

            var mrfc2898DeriveBytes = GetDeriveBytes(passPhrase);

            using (AesManaged aes = new AesManaged())
            {
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                aes.KeySize = 128;
                aes.Key = mrfc2898DeriveBytes.GetBytes(aes.KeySize / 8);
                mrfc2898DeriveBytes.Reset();
                aes.IV = mrfc2898DeriveBytes.GetBytes(aes.BlockSize / 8);
                var decryptTransform = aes.CreateDecryptor(aes.Key, aes.IV);
                using (var encryptedStream = new MemoryStream(Convert.FromBase64String(base64StringToDecrypt)))
                using (var aesStream = new CryptoStream(encryptedStream, decryptTransform, CryptoStreamMode.Read))
                using (var plainSourceStream = new StreamReader(aesStream, DefaultEncoding))
                    return plainSourceStream.ReadToEnd();
            }
        }

        #endregion ICryptoService

        /// <summary>
        /// Each call builds a fresh deriver with the same salt and 1000 iterations, so one pass
        /// phrase always gives the same byte sequence.
        /// </summary>
        static Rfc2898DeriveBytes GetDeriveBytes(string passPhrase)
        {
            byte[] salt = new byte[16];
            return new Rfc2898DeriveBytes(passPhrase, salt, 1000);
        }
    }
}
