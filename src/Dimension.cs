/*
 * Holds the row and column bounds of a worksheet's used range. They come from a parsed record,
 * from explicit bounds or from a worksheet's Rows collection. WriteTo writes them back as a
 * 14-byte body after its sid and length.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	internal struct Dimension
	{
		public int FirstRow;
		public int LastRow;
		public int FirstColumn;
		public int LastColumn;
		short Reserved;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// Read data from BIFF and fill properties of the instance.
		/// </remarks>
		public Dimension(GenericBiff Biff)
		{
			try	
			{
				Stream stream = new MemoryStream(Biff.Data);
				BinaryReader reader = new BinaryReader(stream);
				
				FirstRow =    reader.ReadInt32();
				LastRow =	  reader.ReadInt32();
				// Columns are stored as 16-bit values but widened to int here, and WriteTo narrows
				// them back to short.
				FirstColumn = reader.ReadInt16();
				LastColumn =  reader.ReadInt16();
				Reserved =    reader.ReadInt16();
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Dimension record.", e);
			}
		}

		internal Dimension(int FirstRow, int LastRow, int FirstColumn, int LastColumn)
		{
			this.FirstRow = FirstRow;
			this.LastRow = LastRow;
			this.FirstColumn = FirstColumn;
			this.LastColumn = LastColumn;
			this.Reserved = 0x0000;
		}

		/// <summary>
		/// The bounds are copied as-is from the worksheet's Rows properties.
		/// </summary>
		internal Dimension(ExcelWorksheet Worksheet)
		{
			this.FirstRow = Worksheet.Rows.FirstRow;
			this.LastRow = Worksheet.Rows.LastRow;
			this.FirstColumn = Worksheet.Rows.FirstColumnIndex;
			this.LastColumn = Worksheet.Rows.LastColumnIndex;
			this.Reserved = 0x0000;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x0200);//sid
			// 14 = two 4-byte row fields plus three 2-byte fields.
			writer.NotCryptedWrite((short)0x000E);//Length
			writer.Write(FirstRow);
			writer.Write(LastRow);
			writer.Write((short)FirstColumn);
			writer.Write((short)LastColumn);
			writer.Write(Reserved);
		}
	}
}
