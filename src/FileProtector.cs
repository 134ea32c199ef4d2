/*
 * Encrypts text to a Base64 string and decrypts such a string back, using Rijndael in CBC mode
 * with a 16-byte key that PasswordDeriveBytes derives from the fixed passphrase, salt, hash name
 * and iteration count below. Both methods rebuild the same key and IV from these constants on
 * every call, so Decrypt can read Encrypt's output only while the constants stay unchanged.
 * Neither method lets an exception out: the failure is appended to the error log and an empty
 * string is returned.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace QuantAnalyzer.Stats
{
    public static class FileProtector
    {
        internal const string passPhrase = "PASSPHRASE_PLACEHOLDER"; // can be any string
        internal const string saltValue = "SALT_PLACEHOLDER"; // can be any string
        internal const string hashAlgorithm = "SHA1";
        internal const int passwordIterations = 1; //can be any number
        /// <summary>
        /// Its UTF-8 bytes become the IV, and Rijndael's default 128-bit block needs exactly 16 of
        /// them; any other length makes CreateEncryptor or CreateDecryptor throw, which both
        /// methods turn into an empty result.
        /// </summary>
        internal const string initVector = "IV_PLACEHOLDER16"; // must be 16 bytes
        internal const int keySize = 64;

        //Encrypt    

        public static string Encrypt(string data)
        {
            string encryptedText = string.Empty;

            try
            {
                byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
                byte[] saltValueBytes = Encoding.UTF8.GetBytes(saltValue);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(data);

                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm,
                    passwordIterations);

                // Only the first 16 derived bytes are taken, giving a 128-bit key; Decrypt asks a
                // fresh instance for the same count, so both sides get the same key.
                byte[] keyBytes = password.GetBytes(16);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        // FlushFinalBlock pads and writes the last block into memoryStream;
                        // calling ToArray before it would leave the final block out of the Base64
                        // text.
                        cryptoStream.FlushFinalBlock();
                        encryptedText = Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // A null data argument or any cryptographic error ends here; the lines are
                // appended to the log and encryptedText stays empty.
                string[] log =
                    {
                        ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString()
                    };
                File.AppendAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", log);
            }

            return encryptedText;
        }

        //Decrypt    

        public static string Decrypt(string data)
        {
            string decryptedText = string.Empty;

            try
            {
                byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
                byte[] saltValueBytes = Encoding.UTF8.GetBytes(saltValue);
                // Text that is not valid Base64 throws here, and a wrong key, IV or padding throws
                // later while reading; both cases end in the catch below with an empty result.
                byte[] cipherTextBytes = Convert.FromBase64String(data);
                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm,
                    passwordIterations);
                byte[] keyBytes = password.GetBytes(16);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader decodes the decrypted bytes as UTF-8 by default, matching
                        // the encoding Encrypt used.
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            decryptedText = streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string[] log =
                {
                    ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString()
                };
                File.AppendAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", log);
            }

            return decryptedText;
        }
    }
}
