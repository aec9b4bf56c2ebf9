using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GalraVia.Shared.Tools
{
    /// <summary>
    /// Provides helper methods for cryptographic operations.
    /// </summary>
    public static class CryptTools
    {
        /// <summary>
        /// The key used to en- and decrypt the passpword.
        /// </summary>
        private const string Key = "YOUR-ENCRYPTION-KEY-HERE";

        /// <summary>
        /// Decrypts the specified text.
        /// </summary>
        /// <param name="cryptedText">The crypted text.</param>
        /// <returns>The plain text.</returns>
        public static string DeCrypt(string cryptedText)
        {
            // Null or empty input yields an empty string, whereas Crypt throws on null.
            if (String.IsNullOrEmpty(cryptedText))
                return String.Empty;

            ICryptoTransform decryptor = GetAes().CreateDecryptor();

            byte[] Buffer = Convert.FromBase64String(cryptedText);
            // Reads the bytes back as ASCII to match Crypt, so the two encodings must change
            // together.
            return Encoding.ASCII.GetString(decryptor.TransformFinalBlock(Buffer, 0, Buffer.Length));
        }

        /// <summary>
        /// Encrypts the specified clear text.
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <returns>The cyphered text.</returns>
        public static string Crypt(string clearText)
        {
            if (clearText == null)
                throw new ArgumentNullException("clearText");

            ICryptoTransform encryptor = GetAes().CreateEncryptor();

            byte[] Buffer = Encoding.ASCII.GetBytes(clearText);
            return Convert.ToBase64String(encryptor.TransformFinalBlock(Buffer, 0, Buffer.Length));
        }

        /// <summary>
        /// Create the cryptographic provider for use.
        /// </summary>
        /// <returns>Returns the correct cryptographic provider.</returns>
        private static AesCryptoServiceProvider GetAes()
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The key is the 16-byte MD5 digest of the key constant, giving a 128-bit AES key that
            // is the same on every call. ECB mode uses no IV, so separate provider instances for
            // encrypting and decrypting still agree.
            return new AesCryptoServiceProvider() { Key = md5.ComputeHash(Encoding.ASCII.GetBytes(Key)), Mode = CipherMode.ECB };
        }

        /// <summary>
        /// Generates the hash code of the provided string.
        /// </summary>
        /// <param name="sourceText">The source text.</param>
        /// <returns>The hash code in base 64.</returns>
        private static string GenerateHash(string sourceText)
        {
            byte[] bytValue = new UnicodeEncoding().GetBytes(sourceText);
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider(); 
            return Convert.ToBase64String(md5Hasher.ComputeHash(bytValue));
        }

        /// <summary>
        /// Reading the returned stream yields the ciphertext of the source from its start. The
        /// source must be seekable because its position is reset. leaveOpen decides whether
        /// disposing the result also disposes the source.
        /// </summary>
        public static Stream CryptStream(Stream stream, bool leaveOpen)
        {
            var encryptor = GetAes().CreateEncryptor();

            stream.Position = 0;

            var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Read, leaveOpen);

            return cryptoStream;
        }

        /// <summary>
        /// Unlike CryptStream, this reads from the source's current position and does not rewind
        /// it.
        /// </summary>
        public static Stream DeCrypt(Stream stream, bool leaveOpen)
        {
            var encryptor = GetAes().CreateDecryptor();

            var cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Read, leaveOpen);

            return cryptoStream;
        }
    }
}
