using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// Struct holds Excel "Index" record.
	/// </summary>
	internal struct Index
	{
		//reserved, must be 0 
		private Int32 Reserved;

		//number of first row of the sheet, zero based
		public Int32 FirstRow;

		//number of last row of the sheet + 1, zero based
		public Int32 LastRow;

		// Offset array holds file position 
		// of cells values records
		public Int32[] OffsetInDBCell;

		public Index(GenericBiff Biff)
		{
			try
			{
				// Reads Biff Data into memory stream
				MemoryStream stream = new MemoryStream(Biff.Data);
				BinaryReader reader = new BinaryReader(stream);

				// Assign the values from biff record
				Reserved = reader.ReadInt32();
				FirstRow = reader.ReadInt32();
				LastRow = reader.ReadInt32();
				Reserved = reader.ReadInt32();

				// Offsets fill what follows the 16 header bytes, four bytes each. A 28-byte record
				// gives 3, and a leftover under four bytes is ignored.
				int rows = (int)(stream.Length - stream.Position) / 4;
				OffsetInDBCell = new Int32[rows];

				for (int i = 0; i < rows; i++)
				{
					OffsetInDBCell[i] = reader.ReadInt32();
				}
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of Index record.", ex);
			}
		}

		public Index(int Firstrow, int Lastrow, int NumberDBCell)
		{
			FirstRow = Firstrow;
			LastRow = Lastrow;
			OffsetInDBCell = new int[NumberDBCell];
			Reserved = 0;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)BIFF8Types.Index);
			// The size is the 16-byte header plus four bytes per offset, so 3 offsets give 28.
			writer.NotCryptedWrite((short)(4 * 4 + 4 * OffsetInDBCell.Length));
			writer.Write(Reserved);
			writer.Write(FirstRow);
			writer.Write(LastRow);
			writer.Write(Reserved);
			// Only space is reserved for each offset; the values in OffsetInDBCell are not written
			// here.
			for (int i = 0; i < OffsetInDBCell.Length; i++) writer.PendingWrite(4);
		}
	}
}
