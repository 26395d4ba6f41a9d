/*
 * Encrypts UTF-8 strings to bytes with AES in CBC mode, and decrypts them back. The key is derived
 * once in the constructor from a passphrase and shared by both directions. Each call creates and
 * clears its own AES instance, so one Encryptor serves repeated calls. Decrypt only reverses bytes
 * produced with the same passphrase and initialization vector.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BackOfficeSDK
{
    public class Encryptor
    {
        /// <summary>
        /// This is the key length in bits: 256 / 8 = 32 key bytes, which selects AES-256.
        /// </summary>
        private const int KEY_SIZE = 256;
        private readonly byte[] _keyBytes;
        private readonly byte[] _initVectorBytes;

        public Encryptor(string passPhrase)
        {
            // The initialization vector must be 16 bytes, one AES block, or CreateEncryptor and
            // CreateDecryptor reject it.
            _initVectorBytes = Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");
            // Derivation uses SHA1, 100 iterations and no salt, so the same passphrase yields the
            // same key on every run. That is what lets saved data be read back later.
            PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(passPhrase, null, "SHA1", 100);
            _keyBytes = passwordDeriveBytes.GetBytes(KEY_SIZE / 8);
        }

        public byte[] Encrypt(string plainText)
        {
            byte[] encryptedBytes;
            using (var symmetricKey = new AesManaged())
            {
                symmetricKey.Mode = CipherMode.CBC;
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

                using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(_keyBytes, _initVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // FlushFinalBlock writes the padded last block, so the buffer must be
                            // read after it. With the default PKCS7 padding, 20 plaintext bytes
                            // become 32 ciphertext bytes.
                            cryptoStream.FlushFinalBlock();
                            encryptedBytes = memoryStream.ToArray();
                        }
                    }
                }
                symmetricKey.Clear();
            }
            return encryptedBytes;
        }

        public string Decrypt(byte[] encryptedBytes)
        {
            byte[] plainTextBytes;
            int decryptedByteCount;
            using (var symmetricKey = new AesManaged())
            {
                symmetricKey.Mode = CipherMode.CBC;

                using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(_keyBytes, _initVectorBytes))
                {
                    using (MemoryStream memoryStream = new MemoryStream(encryptedBytes))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // Padded plaintext is never longer than the ciphertext, so a buffer of
                            // encryptedBytes.Length fits. The loop keeps reading because one Read
                            // can return fewer bytes than requested.
                            plainTextBytes = new byte[encryptedBytes.Length];
                            decryptedByteCount = 0;
                            int read;
                            while ((read = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                            {
                                decryptedByteCount += read;
                            }
                        }
                    }
                }
                symmetricKey.Clear();
            }
            // Only the bytes actually decrypted are decoded, and the unused tail is dropped. For
            // example, 32 ciphertext bytes with 12 padding bytes yield 20 bytes of text.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }
}
