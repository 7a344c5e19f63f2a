using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Container of the Excel Character Array value.
    /// </summary>
    struct StringRecord
    {
        public short Length;        // Literal lenght.
        public string UserString;   // User string.

        public StringRecord(GenericBiff Biff)
        {
            try
            {
                Stream st = new MemoryStream(Biff.Data);                        // Convert record data to stream.
                BinaryReader br = new BinaryReader(st);                         // Convert stream to binary.
                // The 16-bit length prefix comes first and gives the string reader its count. A
                // negative or oversized value makes the read fail.
                Length = br.ReadInt16();                                        // Read length.
                UserString = StringFactory.ReadComplexString(br, Length);      // Read the user string of twice-byte characters.
            }
            catch (Exception e)
            {
                // Any failure while reading the length or the characters is wrapped as a format
                // error, keeping the cause.
                throw new ExcelDataFormatException("Invalid data of StringRecord record.", e);
            }
        }
    }
}
