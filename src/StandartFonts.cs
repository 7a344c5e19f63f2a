using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
	/// <summary>
	/// The five FONT records a new workbook starts from: Arial Cyr, 10 points, regular,
	/// automatic colour.
	/// </summary>
	internal class StandartFonts
	{
		private const string FontName = "Arial Cyr";

		/// <summary>
		/// Returns the records, one after another, from the start of the stream.
		/// </summary>
		public Stream GetData()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			for (int i = 0; i < 5; i++)
			{
				writer.Write((short)0x0031);
				writer.Write((short)(16 + FontName.Length));
				writer.Write((short)200);		// height in twips
				writer.Write((short)0);			// attributes
				writer.Write(ExcelColor.AutomaticFontColor);	// automatic colour
				writer.Write((short)400);		// regular weight
				writer.Write((short)0);			// no script
				writer.Write((byte)0);			// no underline
				writer.Write((byte)0);			// family
				writer.Write((byte)0xCC);		// cyrillic character set
				writer.Write((byte)0);			// reserved
				writer.Write((byte)FontName.Length);
				writer.Write((byte)0);			// one byte a character
				writer.Write(Encoding.ASCII.GetBytes(FontName));
			}
			stream.Position = 0;
			return stream;
		}
	}
}
