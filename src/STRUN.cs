namespace Docs.Excel
{
    /// <summary>
    /// Container of the value of STRUN type.
    /// </summary>
    internal struct STRUN
    {
        public byte firstChar;          // Index to the first character in SST record that corresponding to this text block.
        public byte indexFont;          // Index to a FONT record which contains the formatting information for this block of character.

        /// <summary>
        /// Both values are single bytes, so the first character index and the font index each range
        /// from 0 to 255.
        /// </summary>
        public STRUN(byte _fc, byte _if)
        {
            firstChar = _fc;
            indexFont = _if;
        }
    }
}
