using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Container of the cell value of 'double' type.
    /// </summary>
    struct NUMBER
    {
        public BasicProperties BasicProperties;   // Basic properties.
        public double Num;                      // Double numeber.

        public NUMBER(GenericBiff Biff)
        {
            try
            {
                // Everything after the shared basic cell properties is read from this record's own
                // data buffer.
                Stream st = new MemoryStream(Biff.Data);                            // Convert record data to stream.
                BinaryReader br = new BinaryReader(st);                             // Convert stream to binary.
                BasicProperties = new BasicProperties(br);                          // Read the basic data of the cell from the buffer.
                // The 8-byte double must come right after the basic properties. Reading in another
                // order would misread both.
                Num = br.ReadDouble();                                              // Read double.
            }
            catch (Exception MainException)
            {
                // Any read failure, including data shorter than the fields, is rethrown as a
                // format error with the original exception kept inside.
                throw new ExcelDataFormatException("Invalid data of NUMBER record.", MainException);
            }
        }
    }
}
