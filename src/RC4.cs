using System;

namespace Docs.Excel
{
    /// <summary>
    /// Class of cipher RC4.
    /// </summary>
    internal class RC4
    {
        #region Private
        /// <summary>
        /// The Array of indices.
        /// </summary>
        private byte[] S = new byte[256];

        /// <summary>
        /// Index x.
        /// </summary>
        private int x = 0;

        /// <summary>
        /// Index y.
        /// </summary>
        private int y = 0;
        #endregion Private

        /// <summary>
        /// Initializes an instance of this rc4.
        /// </summary>
        /// <param name="key">Key.</param>
        public RC4(byte[] key)
        {
            Init(key);
        }

        /// <summary>
        /// Initialize array of indices.
        /// </summary>
        /// <param name="key">Key.</param>
        public void Init(byte[] key)
        {
            // The key must not be empty, since sIndex % 0 would throw. Short keys repeat: with 5
            // bytes, key[0..4] are used again and again.
            int keyLength = key.Length;
            for (int i = 0; i < 256; i++)
            {
                S[i] = (byte)i;
            }

            int keyIndex = 0;
            for (int sIndex = 0; sIndex < 256; sIndex++)
            {
                // keyIndex stays in 0..255, because the sum is reduced mod 256 on every step.
                keyIndex = (keyIndex + S[sIndex] + key[sIndex % keyLength]) % 256;

                Swap(S, sIndex, keyIndex);
            }
        }

        /// <summary>
        /// Replace two elements of array.
        /// </summary>
        /// <param name="array">Array.</param>
        /// <param name="index1">First index.</param>
        /// <param name="index2">Second index.</param>
        private void Swap(byte[] array, int index1, int index2)
        {
            byte temp = array[index1];
            array[index1] = array[index2];
            array[index2] = temp;
        }

        /// <summary>
        /// Calculate currently key byte.
        /// </summary>
        /// <returns>Key element.</returns>
        public byte KeyItem()
        {
            // Each call advances the cipher state, so keystream bytes depend on every earlier
            // call.
            x = (x + 1) % 256;
            y = (y + S[x]) % 256;

            Swap(S, x, y);

            // Returns the next keystream byte and leaves the state ready for the following one.
            return S[(S[x] + S[y]) % 256];
        }

        /// <summary>
        /// Encode array of bytes.
        /// </summary>
        /// <param name="dataB">Data to encode.</param>
        /// <returns>Encoded dataB.</returns>
        public byte[] Encode(byte[] dataB)
        {
            int length = dataB.Length;
            byte[] output = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // XOR with the keystream is its own inverse, so the same call decodes. Data must
                // be passed in stream order.
                output[i] = (byte)(dataB[i] ^ KeyItem());
            }

            return output;
        }

        /// <summary>
        /// Skip a length key bytes.
        /// </summary>
        /// <param name="length">Length of skipping.</param>
        public void Skip(int length)
        {
            // Discards length keystream bytes, so encoding can resume at a later position in the
            // stream.
            for (int i = 0; i < length; i++)
                KeyItem();
        }
    }
}
