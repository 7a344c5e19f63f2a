/*
 * Parses a hyperlink tooltip record from GenericBiff data: a skipped 2-byte identifier, the first
 * and last row and column, then the tooltip text; read failures become ExcelDataFormatException.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	internal struct HyperlinkToolTip
	{
		internal short FirstRow;
		internal short LastRow;
		internal short FirstCol;
		internal short LastCol;
		internal string ToolTip;

		public HyperlinkToolTip(GenericBiff Biff)
		{
			try
			{
				// Reads Biff Data into memory stream
				MemoryStream stream = new MemoryStream(Biff.Data);
				BinaryReader reader = new BinaryReader(stream);

				// ignore the id that always 0x0800
				reader.ReadInt16();

				FirstRow = reader.ReadInt16();
				LastRow = reader.ReadInt16();
				FirstCol = reader.ReadInt16();
				LastCol = reader.ReadInt16();

				// The last two bytes are left out: 40 bytes of data give a length of 40 − 10 − 2 =
				// 28.
				int length = (int)(stream.Length-stream.Position-2);
				ToolTip = StringFactory.ReadSimpleUnicodeString(reader, length);
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of HyperlinkToolTip record.", ex);
			}
		}
	}
}
