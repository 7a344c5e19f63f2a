/*
 * Structs that parse binary record data held by a GenericBiff: MULRK reads a row of RK entries,
 * RkValue decodes one 32-bit RK number to a double, and RSTRING reads a string with its run list.
 * A read failure in the MULRK and RSTRING constructors is rethrown as ExcelDataFormatException,
 * with the original as the inner exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Specialized;
using Header = System.Collections.Specialized.NameValueCollection;

namespace Docs.Excel
{
    internal struct MULRK
    {
        public short RowIndex;
        public short FirstCol;
        public RKREC[] RkRec;
        public short LastCol;
        private int Count;

        public MULRK(GenericBiff Biff)
        {
            try
            {
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader Reader = new BinaryReader(DataStream);
                RowIndex = Reader.ReadInt16();
                FirstCol = Reader.ReadInt16();
                // Row, first column and last column take 6 bytes, and each entry takes 6 more (a
                // short and an int), so an 18-byte record holds 2 entries.
                Count = (int)(DataStream.Length - 6) / 6;
                RkRec = new RKREC[Count];
                for (int i = 0; i < Count; i++)
                {
                    RkRec[i] = new RKREC(Reader.ReadInt16(), Reader.ReadInt32());
                }
                LastCol = Reader.ReadInt16();
            }
            catch(Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of MULRK record.", e);
            }
        }

    }

    internal struct RkValue
    {
        public double value;

        public RkValue(int rk)
        {
            value = 0;
            // Bit 0 asks for division by 100 and bit 1 marks an integer in the upper 30 bits: 494
            // gives 123 and 495 gives 1.23.
            bool divideBy100 = (rk & 1) != 0;
            bool isInteger = (rk & 2) != 0;
            if (!isInteger)
            {
                value = ToDouble(rk & ~3);
                if (divideBy100) value /= 100;
            }
            else
            {
                // The arithmetic shift keeps the sign of negative integers.
                rk >>= 2;
                if (divideBy100) value = rk / 100d;
                else value = rk;
            }
        }

        private double ToDouble(int rk)
        {
            byte[] doubleBytes = new byte[8];
            byte[] rkBytes = BitConverter.GetBytes(rk);
            // The four bytes fill the last four of eight, which BitConverter on a little-endian
            // machine reads as the high half of the double; the low half stays zero.
            Array.Copy(rkBytes, 0, doubleBytes, doubleBytes.Length - rkBytes.Length, rkBytes.Length);
            return BitConverter.ToDouble(doubleBytes, 0);
        }

    }

    internal struct RSTRING
    {
        public BasicProperties BasicProperties;
        public short Length;
        public string UserString;
        public Byte NumOfStuct;
        public STRUN[] Struns;

        public RSTRING(GenericBiff Biff)
        {
            try
            {
                BinaryReader Reader = new BinaryReader(Biff.GetDataStream());
                BasicProperties = new BasicProperties(Reader);
                Length = Reader.ReadInt16();
                UserString = StringFactory.ReadComplexString(Reader, Length);
                NumOfStuct = Reader.ReadByte();
                // NumOfStuct gives the count of two-byte runs that follow the string.
                Struns = new STRUN[NumOfStuct];
                for (int i = 0; i < NumOfStuct; i++)
                {
                    Struns[i] = new STRUN(Reader.ReadByte(), Reader.ReadByte());
                }
            }
            catch(Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of RSTRING record.", e);
            }
        }

    }

}
