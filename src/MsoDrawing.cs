/*
 * Parses worksheet records from the raw bytes of a GenericBiff into small structs: an ARRAY header
 * with its trailing bytes, and cell records that begin with a shared row, column and XF triple.
 * Each constructor wraps Biff.Data in a MemoryStream and reads fields in order with a
 * BinaryReader. Read failures inside the try are rethrown as ExcelDataFormatException with the
 * original as inner exception. LABELSST needs an SST that is already built, because it looks its
 * string up by index.
 */
using System;
using System.IO;

namespace Docs.Excel
{
    internal class MsoDrawing
    {
        public MsoDrawing()
        {
        }
    }

    internal class MSODRAWINGGROUP
    {
        public MSODRAWINGGROUP()
        {
        }
    }

    internal struct ARRAY
    {
        public short FirstRow;
        public short LastRow;
        public byte FirstCol;
        public byte LastCol;
        public short Options;
        public int Reserved;
        public byte[] Data;

        public ARRAY(GenericBiff Biff)
        {
            // These lines run before the try, so an exception from building the stream is not
            // wrapped in ExcelDataFormatException, unlike the other records.
            Stream ms = new MemoryStream(Biff.Data);
            BinaryReader br = new BinaryReader(ms);

            try
            {
                FirstRow = br.ReadInt16();
                LastRow = br.ReadInt16();
                FirstCol = br.ReadByte();
                LastCol = br.ReadByte();
                Options = br.ReadInt16();
                Reserved = br.ReadInt32();
                Data = new byte[(int)(ms.Length - ms.Position)];
                // The fixed header is 12 bytes (2+2+1+1+2+4), so a 20-byte record leaves 8 bytes
                // here; a record of exactly 12 bytes gives an empty array.
                Data = br.ReadBytes((int)(ms.Length - ms.Position));
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of ARRAY record.", e);
            }
        }
    }

    internal struct BasicProperties
    {
        public int RowIndex;
        public int ColumnIndex;
        public int XfIndex;

        /// <summary>
        /// Reads three unsigned 16-bit values, 6 bytes in all, from the reader's current position,
        /// so the caller must be at the record start. Widening to int keeps values up to 65535
        /// positive.
        /// </summary>
        public BasicProperties(BinaryReader reader)
        {
            RowIndex = reader.ReadUInt16();
            ColumnIndex = reader.ReadUInt16();
            XfIndex = reader.ReadUInt16();
        }
    }

    internal struct BLANK
    {
        public BasicProperties BasicProperties;

        public BLANK(GenericBiff Biff)
        {
            try
            {
                Stream ms = new MemoryStream(Biff.Data);
                BinaryReader br = new BinaryReader(ms);
                BasicProperties = new BasicProperties(br);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid Blank record.", e);
            }
        }
    }

    internal struct BOOLERR
    {
        public BasicProperties BasicProperties;
        public string BoolError;
        public byte FlagError;
        private byte Buffer;

        public BOOLERR(GenericBiff Biff)
        {
            try
            {
                Stream ms = new MemoryStream(Biff.Data);
                BinaryReader br = new BinaryReader(ms);
                BasicProperties = new BasicProperties(br);
                // The value byte comes before the flag byte, and both go to ErrorType.GetTypeError
                // to produce BoolError.
                Buffer = br.ReadByte();
                FlagError = br.ReadByte();
                BoolError = ErrorType.GetTypeError(Buffer, FlagError);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of BOOLERR record.", e);
            }
        }
    }

    internal struct LABEL
    {
        public BasicProperties BasicProperties;
        private byte Length;
        public string Label;

        public LABEL(GenericBiff Biff)
        {
            try
            {
                Stream ms = new MemoryStream(Biff.Data);
                BinaryReader br = new BinaryReader(ms);

                BasicProperties = new BasicProperties(br);
                // A single length byte caps the count passed to ReadComplexString at 255.
                Length = br.ReadByte();
                Label = StringFactory.ReadComplexString(br, (int)Length);
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of Label record.", e);
            }
        }
    }

    internal struct LABELSST
    {
        public BasicProperties BasicProperties;
        public bool IsRichText;
        public int IndSST;

        public LABELSST(GenericBiff Biff, SST Sst)
        {
            try
            {
                Stream ms = new MemoryStream(Biff.Data);
                BinaryReader br = new BinaryReader(ms);
                BasicProperties = new BasicProperties(br);
                IndSST = br.ReadInt32();
                // A null Sst, or any exception from this lookup, is caught below and reported as
                // an invalid LabelSST record.
                IsRichText = Sst.RichStringList[IndSST].IsRichString;
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of LabelSST record.", e);
            }
        }
    }
}
