/*
 * Captures a font's attributes and name from an ExcelCellFont and serializes them in one fixed
 * layout, either into a fresh rewound MemoryStream or onto a WorkbookWriter. Both paths write the
 * same fields in the same order and put a flag byte of 1 before the UTF-16 name.
 */
using System.IO;
using System.Text;

namespace Docs.Excel
{
	internal class FontRecord
	{
		#region Fields
		
		internal short Height;
		internal short Attributes;
		internal short IndColor;
		internal short BoldStyle;
		internal short Script;
		internal byte Underline;
		internal byte Family;
		internal byte CharSet;
		internal byte Reserved;
		internal byte LengthOfName;
		internal string Name;
		#endregion Fields
		
		#region Constructors
		
		public FontRecord(ExcelCellFont CellFont) {
			Height = CellFont._Height;
			Attributes = CellFont._Attributes;
			// The color object is not stored; ColorPalette turns it into a palette index.
			IndColor = ColorPalette.GetIdColor(CellFont.Color);
			BoldStyle = CellFont._BoldStyle;
			// Script is narrowed to a byte first, then widened back to a short for storage.
			Script = (byte)CellFont._Script;
			Underline = (byte)CellFont.Underline;
			Family = CellFont._Family;
			CharSet = CellFont._CharSet;
			Reserved = 0x00;
			// The name length is counted in characters, and the byte cast keeps only its low 8
			// bits.
			LengthOfName = (byte)CellFont.Name.Length;
			Name = CellFont.Name;
		}
		
		#endregion Constructors
		
		#region Methods

		/// <summary>
		/// Stream layout is 10 bytes of shorts, then 6 single bytes, then the name.
		/// </summary>
		public MemoryStream GetStream() {
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
			writer.Write(Height);
			writer.Write(Attributes);
			writer.Write(IndColor);
			writer.Write(BoldStyle);
			writer.Write(Script);
			writer.Write(Underline);
			writer.Write(Family);
			writer.Write(CharSet);
			writer.Write(Reserved);
			writer.Write(LengthOfName);
			writer.Write(Name);
			// BinaryWriter.Write(string) puts a length prefix at offset 15, right after the five
			// single bytes; overwriting it with 1 matches WriteTo's flag byte, but only while that
			// prefix is one byte, i.e. names under 64 characters.
			stream.Seek(15, SeekOrigin.Begin);
			writer.Write((byte) 1);
			// Rewound so the caller reads the record from its first byte.
			stream.Seek(0, SeekOrigin.Begin);

			return stream;
		}
		
		public void WriteTo(WorkbookWriter writer) {
			writer.Write(Height);
			writer.Write(Attributes);
			writer.Write(IndColor);
			writer.Write(BoldStyle);
			writer.Write(Script);
			writer.Write(Underline);
			writer.Write(Family);
			writer.Write(CharSet);
			writer.Write(Reserved);
			writer.Write(LengthOfName);
			writer.Write((byte) 1);
			// No length prefix here; readers rely on LengthOfName, and each character takes two
			// bytes.
			writer.Write(Encoding.Unicode.GetBytes(Name));
		}
		
		#endregion Methods
	}
}
