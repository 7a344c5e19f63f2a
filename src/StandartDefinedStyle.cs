using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// The six built-in STYLE records a new workbook starts from: Comma, Comma [0], Currency,
	/// Currency [0] and Percent on the style formats 16 to 20, and Normal on format 0.
	/// </summary>
	internal class StandartDefinedStyle
	{
		private static readonly short[] StyleXF = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x00 };
		private static readonly byte[] BuiltInId = { 3, 6, 4, 7, 5, 0 };

		/// <summary>
		/// Returns the records, one after another, from the start of the stream.
		/// </summary>
		public Stream GetData()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			for (int i = 0; i < StyleXF.Length; i++)
			{
				writer.Write((short)BIFF8Types.DefinedStyle);
				writer.Write((short)4);
				writer.Write((short)(StyleXF[i] | unchecked((short)0x8000)));
				writer.Write(BuiltInId[i]);
				writer.Write((byte)0xFF);
			}
			stream.Position = 0;
			return stream;
		}
	}
}
