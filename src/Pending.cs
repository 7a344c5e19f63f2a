namespace Docs.Excel
{
    /// <summary>
    /// Bytes waiting to be encrypted at a given offset.
    /// </summary>
    internal struct Pending
    {
        /// <summary>
        /// Offset of the bytes.
        /// </summary>
        public int offset;

        /// <summary>
        /// Bytes to encrypt.
        /// </summary>
        public byte[] encryptBytes;

        /// <summary>
        /// Initializes an instance of Pending.
        /// </summary>
        /// <param name="offset">Offset of the bytes.</param>
        /// <param name="encryptBytes">Bytes to encrypt.</param>
        public Pending(int offset, byte[] encryptBytes)
        {
            this.offset = offset;
            // The struct copies only the array reference. Copies of a Pending share the same
            // bytes.
            this.encryptBytes = encryptBytes;
        }
    }
}
