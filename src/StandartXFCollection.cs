using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// The sixteen XF records a new workbook starts from: fifteen style formats and the default
	/// cell format (index 15), general number format, bottom alignment, no borders and no fill in
	/// the automatic colours.
	/// </summary>
	internal class StandartXFCollection
	{
		/// <summary>
		/// Returns the records, one after another, from the start of the stream.
		/// </summary>
		public Stream GetData()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			for (int i = 0; i < 16; i++)
			{
				short font = 0;
				if (i == 1 || i == 2) font = 1;
				if (i == 3 || i == 4) font = 2;

				writer.Write((short)0x00E0);
				writer.Write((short)20);
				writer.Write(font);
				writer.Write((short)0);									// general format
				writer.Write((short)(i < 15 ? unchecked((short)0xFFF5) : 0x0001));	// style or cell, locked
				writer.Write((short)0x0020);							// bottom alignment
				writer.Write((short)(i == 0 || i == 15 ? 0 : unchecked((short)0xF400)));
				writer.Write((short)0);									// no border lines
				writer.Write((short)0x2040);							// left and right colours
				writer.Write(0x00102040);							// top, bottom and diagonal colours
				writer.Write((short)0x20C0);							// pattern colours
			}
			stream.Position = 0;
			return stream;
		}
	}
}
