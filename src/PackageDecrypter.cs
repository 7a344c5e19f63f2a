using System;
using System.IO;
using System.Security.Cryptography;

namespace Docs.Excel
{
    /// <summary>
    /// Decrypts the encrypted package.
    /// </summary>
    internal class PackageDecrypter
    {
        /// <summary>
        /// Information about encryption from EncryptionInfoStream.
        /// </summary>
        private EncryptionInfo encryptionInfo;

        /// <summary>
        /// Encrypted package data.
        /// </summary>
        private byte[] encryptedPackageData;

        /// <summary>
        /// Data length for decrypting.
        /// </summary>
        private int streamLength;

        /// <summary>
        /// The cryptographic key.
        /// </summary>
        private PackageCryptoKey cryptoKey;

        /// <summary>
        /// Initialize an instance of PackageDecrypter.
        /// </summary>
        /// <param name="encryptionInfoStream">Encryption information.</param>
        /// <param name="encryptedPackageStream">Encrypted package data.</param>
        public PackageDecrypter(Stream encryptionInfoStream, Stream encryptedPackageStream)
        {
            encryptionInfo = new EncryptionInfo(encryptionInfoStream);
            BinaryReader EncryptedPackageReader = new BinaryReader(encryptedPackageStream);
            // The stream starts with the plaintext length as a little-endian Int64, followed by
            // the ciphertext.
            long declaredLength = EncryptedPackageReader.ReadInt64();
            // The declared length must fit in the bytes that follow the 8-byte header. This check
            // also makes the int cast below safe.
            if (declaredLength < 0 || declaredLength > encryptedPackageStream.Length - 8)
                throw new ExcelException("Invalid size of the encrypted package: " + declaredLength);
            streamLength = (int)declaredLength;
            
            // Reads all ciphertext, including block padding. Only streamLength bytes of plaintext
            // are kept later.
            encryptedPackageData = EncryptedPackageReader.ReadBytes((int)(encryptedPackageStream.Length - 8));
        }

        /// <summary>
        /// Decrypts the package.
        /// </summary>
        /// <param name="password">The password used to decrypt the package.</param>
        /// <returns>Decrypted package data.</returns>
        public Stream Decrypt(string password)
        {
            // A new key is derived on each call. The password is checked before any package data
            // is decrypted.
            cryptoKey = new PackageCryptoKey(encryptionInfo, password);
            if (!PasswordVerifier())
                throw new ExcelException("The password you supplied is not correct.");
            return new MemoryStream(DataDecrypt(encryptedPackageData));
        }

        /// <summary>
        /// Check if the password is correct.
        /// </summary>
        /// <returns></returns>
        private bool PasswordVerifier()
        {
            // Decrypt the encrypted verifier
            byte[] output = DataDecrypt(encryptionInfo.EncryptedVerifier);

            
            byte[] temp = new byte[16];
            // Only the first 16 bytes of the decrypted verifier are hashed.
            Array.Copy(output, temp, temp.Length);
            output = temp;

            // Decrypt the verifier hash
            byte[] verifierHash = DataDecrypt(encryptionInfo.EncryptedVerifierHash);

            // Hash the verifier and compare it with the decrypted verifier hash
            SHA1 sha1 = SHA1.Create();
            byte[] outputHash = sha1.ComputeHash(output);
            sha1.Dispose();

            // The hash is compared with the decrypted verifier hash over HashLength bytes only.
            // The rest of the decrypted block is ignored.
            return ArrayEquals(outputHash, verifierHash);
        }

        /// <summary>
        /// Decrypt the input data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] DataDecrypt(byte[] data)
        {
            int inputLength = data.Length;
            AES decryptor = new AES(encryptionInfo);
            ICryptoTransform aesDecryptor = decryptor.CreateDecryptor(cryptoKey.CryptoKey);

            CryptoStream decoder = new CryptoStream(
                new MemoryStream(data),
                aesDecryptor,
                CryptoStreamMode.Read
            );
            
            // The output is always streamLength bytes, which drops the trailing padding. If the
            // data ends early, the remaining bytes stay zero.
            byte[] result = new byte[streamLength];
            // Read may return fewer bytes than asked for, so it is called until the data ends.
            for (int read = 0, count = 1; read < streamLength && count > 0; read += count)
                count = decoder.Read(result, read, streamLength - read);
            return result;
        }

        /// <summary>
        /// Check if arrays are equal.
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <returns></returns>
        private bool ArrayEquals(byte[] array1, byte[] array2)
        {
            // Both arrays must hold at least HashLength bytes. The comparison stops at the first
            // mismatch.
            for (int i = 0; i < encryptionInfo.HashLength; i++)
                if (array1[i] != array2[i])
                    return false;

            return true;
        }
    }
}
