using System;
using System.IO;
using System.Security.Cryptography;

namespace Docs.Excel
{
    /// <summary>
    /// Encrypts the package using Standard Encryption.
    /// </summary>
    internal class PackageEncrypter
    {
        /// <summary>
        /// Information about encryption for EncryptionInfoStream.
        /// </summary>
        public EncryptionInfo encryptionInfo;

        /// <summary>
        /// Uncrypted package data.
        /// </summary>
        private byte[] uncryptedPackageData;

        /// <summary>
        /// Data length for encrypting.
        /// </summary>
        private int uncryptedPackageLength;

        /// <summary>
        /// The cryptographic key.
        /// </summary>
        private PackageCryptoKey cryptoKey;

        /// <summary>
        /// Initialize an instance of PackageEncrypter.
        /// </summary>
        /// <param name="uncryptedPackageStream">Decrypted package data.</param>
        public PackageEncrypter(Stream uncryptedPackageStream)
        {
            encryptionInfo = new EncryptionInfo(true);
            uncryptedPackageLength = (int)uncryptedPackageStream.Length;

            uncryptedPackageData = new byte[uncryptedPackageLength];
            uncryptedPackageStream.Position = 0;
            // The whole package is read from position 0, whatever position the caller left the
            // stream at.
            uncryptedPackageStream.Read(uncryptedPackageData, 0, uncryptedPackageLength);
        }

        /// <summary>
        /// Encrypt the package.
        /// </summary>
        /// <param name="password">The password used to encrypt the package.</param>
        /// <returns>Encrypted package data.</returns>
        public MemoryStream Encrypt(string password)
        {
            // The key must exist before the verifier is encrypted with it. A new salt and verifier
            // are made on each call.
            CreateEncryptKey(password);
            CreateEncryptionVerifierArrays();
            return PackageEncrypt();
        }

        /// <summary>
        /// Create cipher pass via the password.
        /// </summary>
        /// <param name="password">The password used to encrypt the package.</param>
        private void CreateEncryptKey(string password)
        {
            // A fresh 16-byte random salt gives a different key for the same password each time.
            encryptionInfo.Salt = CreateRandomBytes(16);
            cryptoKey = new PackageCryptoKey(encryptionInfo, password);
        }

        /// <summary>
        /// Create array of random bytes of a specific length.
        /// </summary>
        /// <param name="length">Data length.</param>
        /// <returns>Random data.</returns>
        private byte[] CreateRandomBytes(int length)
        {
            byte[] randomBytes = new byte[length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                generator.GetBytes(randomBytes);

            return randomBytes;
        }

        /// <summary>
        /// Create EncryptedVerifierHash and EncryptedVerifier.
        /// </summary>
        private void CreateEncryptionVerifierArrays()
        {
            SHA1 sha1 = SHA1.Create();
            encryptionInfo.EncryptedVerifier = CreateRandomBytes(16);
            // The 20-byte SHA-1 hash is zero-filled to 32 bytes, which is two whole AES blocks.
            encryptionInfo.EncryptedVerifierHash = new byte[32];
            // The hash is taken from the plain verifier before the next line replaces the verifier
            // with its ciphertext.
            Array.Copy(sha1.ComputeHash(encryptionInfo.EncryptedVerifier), encryptionInfo.EncryptedVerifierHash, 20);
            encryptionInfo.EncryptedVerifier = DataEncrypt(encryptionInfo.EncryptedVerifier, 0).ToArray();
            encryptionInfo.EncryptedVerifierHash = DataEncrypt(encryptionInfo.EncryptedVerifierHash, 0).ToArray();
        }

        /// <summary>
        /// Encrypt the package.
        /// </summary>
        /// <returns>Encrypted package..</returns>
        private MemoryStream PackageEncrypt()
        {
            #region Padding the Encrypted Data

            // The package is padded to a whole number of AES blocks.
            
            int AES_128_BlockLength = 16;
            // The length before padding is kept so the decrypter can cut the padding off.
            long realLength = uncryptedPackageLength;

            // Bytes beyond the last whole block.
            int padding = uncryptedPackageLength % AES_128_BlockLength;
            byte[] uncryptedPackageDataPadded;

            if (padding != 0)
            {
                // Rounds up to the next multiple of 16. For example, 1000 bytes leave 8 over, so
                // the buffer becomes 1000 + 16 - 8 = 1008 bytes.
                uncryptedPackageDataPadded = new byte[uncryptedPackageLength + AES_128_BlockLength - padding];
                Array.Copy(uncryptedPackageData, uncryptedPackageDataPadded, uncryptedPackageLength);
                uncryptedPackageData = uncryptedPackageDataPadded;
            }
            #endregion Padding the Encrypted Data

            // The first 8 bytes are reserved as zeros for the length header.
            MemoryStream encryptedPackageStream = DataEncrypt(uncryptedPackageData, 8);

            encryptedPackageStream.Position = 0;
            // Writes the real length, little-endian, into the 8 bytes reserved at the start.
            encryptedPackageStream.Write(BitConverter.GetBytes(realLength), 0, 8);
            // The stream is returned positioned at its end, so a reader must rewind it first.
            encryptedPackageStream.Seek(0, SeekOrigin.End);
            return encryptedPackageStream;
        }

        /// <summary>
        /// Encrypt the input data.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="offset">offset for the output buffer.</param>
        /// <returns>Encrypted package data.</returns>
        private MemoryStream DataEncrypt(byte[] data, int offset)
        {
            AES encryptor = new AES(encryptionInfo);
            ICryptoTransform aesEncryptor = encryptor.CreateEncryptor(cryptoKey.CryptoKey);

            MemoryStream resultStream = new MemoryStream();
            if (offset > 0)
                resultStream.Write(new byte[offset], 0, offset);       
            // The CryptoStream is not disposed, because disposing it would also close
            // resultStream, which is returned.
            CryptoStream encryption = new CryptoStream(resultStream, aesEncryptor, CryptoStreamMode.Write);
            encryption.Write(data, 0, data.Length);
            // Writes the last block. Without this the final bytes would not reach resultStream.
            encryption.FlushFinalBlock();

            return resultStream;
        }
    }
}
