using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Container of the value of RKVAL type.
    /// </summary>
    struct RK
    {
        public BasicProperties BasicProperties;   // Basic properties.
        public RkValue Rk;                      // Cell value.

        public RK(GenericBiff Biff)
        {
            try
            {
                // The record data is read in layout order: the basic properties first, then the
                // packed value.
                Stream st = new MemoryStream(Biff.Data);                                // Convert record data to stream.
                BinaryReader br = new BinaryReader(st);                                 // Convert stream to binary.
                BasicProperties = new BasicProperties(br);                              // Read the basic properties of the cell.
                // The 32 bits are passed as read. Decoding the packed number is left to RkValue.
                Rk = new RkValue(br.ReadInt32());                                       // Read the data from the buffer as an integer.
            }
            catch (Exception MainException)
            {
                // Short or unreadable data surfaces as a format error, with the cause kept as the
                // inner exception.
                throw new ExcelDataFormatException("Invalid data of RK record.", MainException);
            }
        }
    }
}
