/*
 * Reads a record that lists the format indices of a run of blank cells in one row.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	internal struct MULBLANK
	{
		public short	RowIndex;
		public short	FirstCol;
		public short	[]XfIndex;
		private int	Count;
		public short	LastCol;

		public MULBLANK(GenericBiff Biff)
		{
			try
			{
				Stream StreamData = new MemoryStream(Biff.Data);
				BinaryReader BinReader = new BinaryReader(StreamData);

				RowIndex	= BinReader.ReadInt16();
				FirstCol	= BinReader.ReadInt16();
				
				// The row, first-column and last-column words take 6 bytes and the rest are 16-bit
				// indices, so a 12-byte record holds 3. LastCol is read after them.
				Count = (int)(StreamData.Length-6L)/2;
				XfIndex = new short[Count];
				for (int i = 0; i < Count; i ++)
					XfIndex[i] = BinReader.ReadInt16();
				
				LastCol = BinReader.ReadInt16();
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of MULBLANK record.", e);
			}
		}
	}
}
