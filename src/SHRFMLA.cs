using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Container of the value of SHRFMLA type.
    /// </summary>
    struct SHRFMLA
    {
        public int FirstRow;                // Number of the first row.
        public int LastRow;                 // Number of the last row.
        public short FirstCol;              // Number of the first column.
        public short LastCol;               // Number of the last column.
        public byte NumOfExistFORMULA;      // Number of the next FORMULA record. Must be calculated for all these records.
        public short Length;                // Length of the data.
        public byte[] Data;                 // Data buffer.
        public byte[] RPN;                  // Reverse polish notation.
        public string FormulaString;

        public SHRFMLA(GenericBiff Biff)
        {
            try
            {
                Stream st = new MemoryStream(Biff.Data);    // Convert record data to stream.
                BinaryReader br = new BinaryReader(st);     // Convert stream to binary.

                // Fields are read in fixed record order: two 16-bit rows, two 1-byte columns, a
                // byte that is skipped, the count, then the 16-bit length.
                FirstRow = br.ReadUInt16();                 // Read the number of the first row.
                LastRow = br.ReadUInt16();                  // Read the number of the last row.
                FirstCol = br.ReadByte();                   // Read the number of the first column.
                LastCol = br.ReadByte();                    // Read the number of the last column.
                // This byte is discarded, but reading it keeps the count and length aligned.
                br.ReadByte();                              // Skip 1 byte.
                NumOfExistFORMULA = br.ReadByte();          // Read the number of the next FORMULA record. Must be calculated for all this records.
                // A negative Length fails when the array is created and is reported as a format
                // error. If the record is short, ReadBytes returns fewer bytes, so Data.Length can
                // be less than Length.
                Length = br.ReadInt16();                    // Read the length of the data.
                Data = new byte[Length];                    // Create a byte array the size of Length.
                Data = br.ReadBytes(Length);                // Read a sequence of bytes into the current stream and advances the current position by the same length.
                // Initialize empty items.
                RPN = new byte[0];
                FormulaString = "";
            }
            catch(Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", e);
            }
        }
    }
}
