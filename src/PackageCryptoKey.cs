using System;
using System.Security.Cryptography;
using System.Text;

namespace Docs.Excel
{
    internal class PackageCryptoKey
    {
        /// <summary>
        /// The cryptographic key used to encrypt the package.
        /// </summary>
        public byte[] CryptoKey;

        /// <summary>
        /// Information about encryption.
        /// </summary>
        private EncryptionInfo encryptionInfo;

        /// <summary>
        /// Calculate the cryptographic key.
        /// </summary>
        /// <param name="encryptionInfo">Information about encryption.</param>
        /// <param name="password">The password used with to decrypt the cryptographic key.</param>
        public PackageCryptoKey(EncryptionInfo encryptionInfo, string password)
        {
            this.encryptionInfo = encryptionInfo;

            SHA1 sha1 = SHA1.Create();
            
            // First hash covers the salt followed by the password as UTF-16LE.
            byte[] hashBuffer = sha1.ComputeHash(CreateInputBuffer(encryptionInfo.Salt, password));
            // Each round hashes a 4-byte iteration number followed by the previous hash. The 50000
            // rounds must match on encrypt and decrypt, or the keys differ.
            for (int i = 0; i < 50000; i++)
                    hashBuffer = sha1.ComputeHash(CreateInputBuffer(i, hashBuffer));

            // The final hash appends block number 0 to the result of the rounds.
            hashBuffer = sha1.ComputeHash(CreateInputBuffer(hashBuffer, 0));
            sha1.Dispose();

            byte[] derHash = DeriveKey(hashBuffer);
            // KeySize is in bits. For example, 128 gives a 16-byte key, taken from the start of
            // the derived bytes.
            CryptoKey = new byte[encryptionInfo.KeySize / 8];
            Array.Copy(derHash, CryptoKey, encryptionInfo.KeySize / 8);
            
        }

        /// <summary>
        /// See CreatePasswordHash(byte[] salt, string password).
        /// </summary>
        private byte[] CreateInputBuffer(byte[] salt, string password)
        {
            return CreatePasswordHash(salt, password);
        }

        /// <summary>
        /// Create the input buffer for hashing.
        /// </summary>
        /// <param name="iterator">The iterator.</param>
        /// <param name="hashBuffer">The buffer calculated at the previous iteration.</param>
        /// <returns>The input buffer.</returns>
        private byte[] CreateInputBuffer(int iterator, byte[] hashBuffer)
        {
            // The buffer is HashLength + 4 bytes, so hashBuffer must be exactly HashLength long.
            // With a 20-byte SHA-1 hash it is 24 bytes.
            byte[] buffer = new byte[encryptionInfo.HashLength + 4];
            // BitConverter writes the integer in the machine's byte order.
            Array.Copy(BitConverter.GetBytes(iterator), buffer, 4);
            Array.Copy(hashBuffer, 0, buffer, 4, hashBuffer.Length);

            return buffer;
        }

        /// <summary>
        /// Create buffer from a buffer and a block number.
        /// </summary>
        /// <param name="hashBuf">The buffer calculated during the key calculation.</param>
        /// <param name="block">Block number.</param>
        /// <returns>Input buffer.</returns>
        private byte[] CreateInputBuffer(byte[] hashBuf, int block)
        {
            byte[] buffer = new byte[encryptionInfo.HashLength + 4];

            Array.Copy(hashBuf, buffer, hashBuf.Length);
            Array.Copy(BitConverter.GetBytes(block), 0, buffer, hashBuf.Length, 4);

            return buffer;
        }

        /// <summary>
        /// Create buffer from two buffers.
        /// </summary>
        /// <param name="hashBuf">The buffer calculated during the key calculation.</param>
        /// <param name="block">Second buffer.</param>
        /// <returns>Input buffer.</returns>
        private byte[] CreateInputBuffer(byte[] hashBuf, byte[] block)
        {
            byte[] buffer = new byte[hashBuf.Length + block.Length];

            Array.Copy(hashBuf, buffer, hashBuf.Length);
            Array.Copy(block, 0, buffer, hashBuf.Length, block.Length);

            return buffer;
        }

        /// <summary>
        /// Concatenate salt and password.
        /// </summary>
        /// <param name="salt">The salt.</param>
        /// <param name="password">The password.</param>
        /// <returns>Input buffer.</returns>
        private byte[] CreatePasswordHash(byte[] salt, string password)
        {
            // A null password makes GetBytes throw.
            byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
            byte[] inputBuffer = new byte[salt.Length + passwordBytes.Length];
            Array.Copy(salt, inputBuffer, salt.Length);
            Array.Copy(passwordBytes, 0, inputBuffer, salt.Length, passwordBytes.Length);

            return inputBuffer;
        }

        /// <summary>
        /// Derive key from hashValue.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        /// <returns>Derived key.</returns>
        private byte[] DeriveKey(byte[] hashValue)
        {
            SHA1 sha1 = SHA1.Create();

            // The hash is XORed into a 64-byte block filled with 0x36. Bytes past the hash stay
            // plain 0x36.
            byte[] buffer = new byte[64];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (byte)(i < hashValue.Length ? 0x36 ^ hashValue[i] : 0x36);
            byte[] h1 = sha1.ComputeHash(buffer);
            // One 20-byte SHA-1 output covers keys up to 20 bytes. For a 128-bit key (16 bytes),
            // h1 alone is returned.
            if (encryptionInfo.HashLength > encryptionInfo.KeySize / 8)
                return h1;

            // Longer keys need a second hash over a 0x5C block. h1 and h2 together give 40 bytes,
            // enough for a 32-byte (256-bit) key.
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (byte)(i < hashValue.Length ? 0x5C ^ hashValue[i] : 0x5C);
            byte[] h2 = sha1.ComputeHash(buffer);

            byte[] output = new byte[h1.Length + h2.Length];
            Array.Copy(h1, 0, output, 0, h1.Length);
            Array.Copy(h2, 0, output, h1.Length, h2.Length);
            return output;
        }
    }
}
