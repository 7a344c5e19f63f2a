using System;
using System.Data;
using System.Drawing;

namespace Docs.Excel
{
	/// <summary>
	/// Represents a Style for a single cell.
	/// </summary>
	internal class BasicExcelCellStyle
	{
		/// <summary>
		/// The cell for which this style is applied
		/// </summary>
		internal  BasicExcelCell ParentCell;
		/// <summary>
		/// The borders style of this cell
		/// </summary>
		internal  ExcelCellBorder _BordersStyle;
		/// <summary>
		/// The font style for this cell
		/// </summary>
		internal  ExcelCellFont _Font;
		/// <summary>
		/// The Horizontal alignment of the text in this cell
		/// </summary>
		internal  TypeOfHAlignment _HAlignment;
		/// <summary>
		/// The Vertical alignment of the text in the cell
		/// </summary>
		internal  TypeOfVAlignment _VAlignment;
		/// <summary>
		/// Whether the cell is locked or not.
		/// </summary>
		internal  byte _Locked;
		/// <summary>
		/// The string that represents the format of this cell
		/// </summary>
		internal  string _StringFormat;
		/// <summary>
		/// The degree of rotation of the text in the cell
		/// </summary>
		internal  int _Rotation;
		/// <summary>
		/// Whether the formula of the cell is hidden.
		/// </summary>
		internal  byte _Hidden;
		/// <summary>
		/// Can the text be wrapped or not in this cell
		/// </summary>
		internal byte _WrapText;
		/// <summary>
		/// The indent of the text in this cell
		/// </summary>
		internal int _Indent;
		/// <summary>
		/// Shrink the text so that it is show fully?
		/// </summary>
		internal  byte _ShrinkToFit;
		/// <summary>
		/// The pattern fill Style of this cell.
		/// </summary>
		internal  TypeOfFillPattern _PatternFillStyle;
		/// <summary>
		/// The color of the pattern.
		/// </summary>
		internal Color _PatternForeColor;
		/// <summary>
		/// The color of the background.
		/// </summary>
		internal  Color _BackgroundColor;
		/// <summary>
		/// Represents the data format type of this cell
		/// </summary>
		private TypeOfCellDataFormat _CellDataFormat;

		/// <summary>
		/// Represents the index of this cell's style in the workbook
		/// </summary>
		internal short IndXF;
		/// <summary>
		/// Represents the index of the font descriptor of this cell in the workbook
		/// </summary>
		internal short IndFont;
		/// <summary>
		/// Represents the index of the number format descriptor of this cell in the workbook
		/// </summary>
		internal short IndFormat;
		internal bool IsMerged;

		/// <summary>
		/// Constructor
		/// </summary>
		public BasicExcelCellStyle(XF Xf, BasicExcelCell ParentExcelCell)
		{
			IsMerged=false;
			this.ParentCell=ParentExcelCell;

			_BordersStyle=new ExcelCellBorder(Xf, this.ParentCell);
			_Font=new ExcelCellFont(Xf.FontItem);
			_HAlignment=(TypeOfHAlignment)Xf.HAlignment;
			_VAlignment=(TypeOfVAlignment)Xf.VAlignment;
			_PatternFillStyle=(TypeOfFillPattern)Xf.PatternFill;
			_BackgroundColor=Xf.BackGroundColor;
			_PatternForeColor=Xf.PatternForeColor;
			_Rotation=Xf.Rotation;
			_StringFormat=Xf.FormatString;
			// Only the first ';'-separated section of the number format decides the data type. An
			// empty format yields a single empty section rather than throwing.
			_CellDataFormat=BasicExcelCell.GetFormatType(_StringFormat.Split(';')[0]);
			_Locked=Xf.Locked;
			_Hidden=Xf.Hidden;
			_WrapText=Xf.Wrapped;
			_Indent = Xf.Indent;
			_ShrinkToFit = Xf.ShrinkToFit;
		}


		public BasicExcelCellStyle(BasicExcelCellStyle Style, BasicExcelCell ParentExcelCell)
		{
			IsMerged=false;
			this.ParentCell=ParentExcelCell;

			_BackgroundColor = Style._BackgroundColor;
			// Borders and font are new instances, so changes to this style do not reach the source
			// style. Colors and enums are value types and are copied anyway.
			_BordersStyle = new ExcelCellBorder(Style._BordersStyle, ParentExcelCell);
			_Font = new ExcelCellFont(Style._Font);
			_HAlignment = Style._HAlignment;
			_Hidden = Style._Hidden;
			_Indent = Style._Indent;
			_Locked = Style._Locked;
			_PatternFillStyle = Style._PatternFillStyle;
			_PatternForeColor = Style._PatternForeColor;
			_Rotation = Style._Rotation;
			_ShrinkToFit = Style._ShrinkToFit;
			_StringFormat = Style._StringFormat;
			_CellDataFormat=BasicExcelCell.GetFormatType(_StringFormat.Split(';')[0]);
			_VAlignment = Style._VAlignment;
			_WrapText = Style._WrapText;
		}
		
		/// <summary>
		/// Border Style for the cell.
		/// </summary>
		public ExcelCellBorder Borders
		{
			get
			{
				return _BordersStyle;
			}
			set
			{
				_BordersStyle = value;
			}
		}
		/// <summary>
		/// Font style for the cell. 
		/// </summary>
		public ExcelCellFont Font
		{
			get
			{
				return _Font;
			}
			set
			{
				_Font = value;
			}
		}
		/// <summary>
		/// The Horizontal alignment of the cell.
		/// </summary>
		public TypeOfHAlignment HorizontalAlignment
		{
			get
			{
				return _HAlignment;
			}
			set
			{
				_HAlignment = value;
			}
		}
		/// <summary>
		/// The Vertical alignment of the cell.
		/// </summary>
		public TypeOfVAlignment VerticalAlignment
		{
			get
			{
				return _VAlignment;
			}
			set
			{
				_VAlignment = value;
			}
		}
		/// <summary>
		/// Whether the cell is locked or not. Default value = true. 
		/// </summary>
		public bool Locked
		{
			get
			{
				// Only the stored value 1 counts as true.
				if(_Locked == 1)return true;
				return false;
			}
			set
			{
				if(value)
					_Locked = 1;
				else
					_Locked = 0;
			}
		}
		/// <summary>
		/// The string that formats the cell. 
		/// </summary>
		public string StringFormat
		{
			get
			{
				return _StringFormat;
			}
			set
			{
				_StringFormat = value;
				_CellDataFormat = BasicExcelCell.GetFormatType(_StringFormat.Split(';')[0]);
			}
		}
		/// <summary>
		/// Represents the data format type of this cell
		/// </summary>
		public TypeOfCellDataFormat CellDataFormat
		{
			get
			{
				return _CellDataFormat;
			}
		}
		
		/// <summary>
		/// The degree of rotation of the text in the cell. Default = 0.
		///  -90 &lt;= value &lt;= 90 rotation counter clockwise.
		///  90 &lt; value &lt;= 180 rotation clockwise
		///  throw an exception otherwise.
		/// Choose a value of 255 for vertical text in the cell.
		/// </summary>
		public int Rotation
		{
			get
			{
				int val = _Rotation;
				// This undoes the setter's mapping: a stored 135 is read back as -(135 - 90) =
				// -45. Stored values of 0..90 and 255 are returned as they are.
				if(_Rotation > 90)
					if(_Rotation != 255)
					{
						val = _Rotation - 90;
						val = -val; //rotation counter clockwise
					}
				return val;
			}
			set
			{
				if(value < -90 | value > 90)
					if(value != 255)
						throw new ArgumentException("Incorrect degree of rotation.");
				// A negative angle is stored as 90 plus its magnitude, so -45 is kept as 135 and
				// 90 stays 90. The 255 marker for vertical text passes through unchanged, and
				// anything else outside -90..90 is rejected before storing.
				if(value < 0)
					value = 90 + Math.Abs(value);
				_Rotation = value;
			}
		}
		/// <summary>
		/// Whether the text must be put in the cell vertically or not.
		/// </summary>
		public bool IsVerticalText
		{
			get
			{
				if(_Rotation == 255)
					return true;
				return false;
			}
			set
			{
				if(value)
					_Rotation = 255;
				else
					_Rotation = 0;
			}
		}
		/// <summary>
		/// Whether the text must be wrapped or not in the cell. 
		/// </summary>
		public bool WrapText
		{
			get
			{
				if(_WrapText == 1)return true;
				return false;
			}
			set
			{
				if(value)
					_WrapText = 1;
				else
					_WrapText = 0;
			}
		}
		/// <summary>
		/// Whether the formula of this cell must be visible or not
		/// </summary>
		public bool Hidden
		{
			get
			{
				if(_Hidden == 1)return true;
				return false;
			}
			set
			{
				if(value)
					_Hidden = 1;
				else
					_Hidden = 0;
			}
		}
		/// <summary>
		/// The indent of the text in the cell.
		/// </summary>
		internal int Indent
		{
			get
			{
				return _Indent;
			}
		}
		/// <summary>
		/// The fill pattern style of the cell. This property is used to 
		/// fill the background of the cell with a pattern. 
		/// Default pattern is none.
		/// </summary>
		public TypeOfFillPattern PatternFillStyle
		{
			get
			{
				return _PatternFillStyle;
			}
			set
			{
				_PatternFillStyle = value;
			}
		}
		/// <summary>
		/// The color of the pattern.
		/// </summary>
		public Color PatternForeColor
		{
			get
			{
				return _PatternForeColor;
			}
			set
			{
				_PatternForeColor = value;
			}
		}
		/// <summary>
		/// The color of the background which is rendered behind the pattern.
		/// Default value is White (Color.Transparent). Ignore the PatternStyle = None.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return _BackgroundColor;
			}
			set
			{
				_BackgroundColor = value;
			}
		}
		/// <summary>
		/// Whether the style of this cell is default one that is created by Excel or not.
		/// </summary>
		public bool IsDefaultStyle
		{
			// This is true only when every listed attribute matches its default value. The first
			// mismatch returns false.
			get
			{
				if(Borders.BottomLineColor != ColorPalette.GetColor(ExcelColor.Automatic))
					return false;
				else if(Borders.BottomLineStyle != TypeOfBorderLine.None)
					return false;
				else if(Borders.Diagonal != TypeOfDiagonal.None)
					return false;
				else if(Borders.DiagonalLineColor != ColorPalette.GetColor(ExcelColor.Automatic))
					return false;
				else if(Borders.DiagonalLineStyle != TypeOfBorderLine.None)
					return false;
				else if(Borders.LeftLineColor != ColorPalette.GetColor(ExcelColor.Automatic))
					return false;
				else if(Borders.LeftLineStyle != TypeOfBorderLine.None)
					return false;
				else if(Borders.RightLineColor != ColorPalette.GetColor(ExcelColor.Automatic))
					return false;
				else if(Borders.RightLineStyle != TypeOfBorderLine.None)
					return false;
				else if(Borders.TopLineColor != ColorPalette.GetColor(ExcelColor.Automatic))
					return false;
				else if(Borders.TopLineStyle != TypeOfBorderLine.None)
					return false;
				else if(_BackgroundColor != ColorPalette.GetColor(ExcelColor.WindowBackground))
					return false;
				else if(_PatternFillStyle != TypeOfFillPattern.None)
					return false;
				else if(_PatternForeColor != ColorPalette.GetColor(ExcelColor.WindowText))
					return false;
				else if(Font._BoldStyle != 400)
					return false;
				else if(Font._Color.ToArgb() != ColorPalette.GetColor(ExcelColor.AutomaticFontColor).ToArgb())
					return false;
				else if(Font._Height != 200)
					return false;
				else if(Font._Attributes != 0)
					return false;
				else if(Font._Script != TypeOfScript.None)
					return false;
				else if(Font._Underline != TypeOfUnderline.None)
					return false;
				else if(Font._Name != "Arial Cyr")
					return false;
				else if(_HAlignment != TypeOfHAlignment.General)
					return false;
				else if(_VAlignment != TypeOfVAlignment.Bottom)
					return false;
				else if(_Locked != 1)
					return false;
				else if(_StringFormat != "")
					return false;
				else if(_Rotation != 0)
					return false;
				else if(_Hidden != 0)
					return false;
				else if(_WrapText != 0)
					return false;
				else if(_Indent != 0)
					return false;
				else if(_ShrinkToFit != 0)
					return false;
				else return true;
			}
			set
			{
				Borders.BottomLineColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Borders.BottomLineStyle = TypeOfBorderLine.None;
				Borders.Diagonal = TypeOfDiagonal.None;
				Borders.DiagonalLineColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Borders.DiagonalLineStyle = TypeOfBorderLine.None;
				Borders.LeftLineColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Borders.LeftLineStyle = TypeOfBorderLine.None;
				Borders.RightLineColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Borders.RightLineStyle = TypeOfBorderLine.None;
				Borders.TopLineColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Borders.TopLineStyle = TypeOfBorderLine.None;
				_BackgroundColor = ColorPalette.GetColor(ExcelColor.WindowBackground);
				_PatternFillStyle = TypeOfFillPattern.None;
				_PatternForeColor = ColorPalette.GetColor(ExcelColor.WindowText);
				Font._BoldStyle = 400;
				Font._Color = ColorPalette.GetColor(ExcelColor.AutomaticFontColor);
				Font._Height = 200;
				Font._Attributes = 0;
				Font._Script = TypeOfScript.None;
				Font._Underline = TypeOfUnderline.None;
				Font._Name = "Arial Cyr";
				_HAlignment = TypeOfHAlignment.General;
				_VAlignment = TypeOfVAlignment.Bottom;
				_Locked = 1;
				_StringFormat = "";
				_Rotation = 0;
				_Hidden = 0;
				_WrapText = 0;
				_Indent = 0;
				_ShrinkToFit = 0;
			}
		}		
	}

	#region Structures for Biff records

	internal class BoundSheet
	{
		public int BOfPos;
		public byte VisibilityType;
		public byte Type;
		public byte Length;
		public string Name;
		public long offsetToBOfPos;

		public BoundSheet(GenericBiff Biff)
		{
			try
			{
				System.IO.BinaryReader reader = new System.IO.BinaryReader(Biff.GetDataStream());
				BOfPos = reader.ReadInt32();
				Type = reader.ReadByte();
				// Only the low two bits of this byte are kept.
				VisibilityType = (byte)(reader.ReadByte() & 3); 
				Length = reader.ReadByte();
				Name = StringFactory.ReadComplexString(reader, (int)Length);
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of BoundSheet record.", e);
			}
		}

		public BoundSheet(ExcelWorksheet worksheet)
		{
			Length = (byte)worksheet._Name.Length;
			Name = worksheet._Name;
			if(worksheet._ViewOptions.isHidden)
				Type = 0x01;
		}

		public void WriteTo (WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)BIFF8Types.BoundSheet);
			// The length is 4 for BOfPos, 4 single bytes, then 2 bytes per UTF-16 character. For
			// example, "Sheet1" gives 8 + 12 = 20.
			writer.NotCryptedWrite((short)(8 + Length*2));
			// The position of BOfPos is remembered so WriteBOfPos can patch it once the sheet's
			// stream offset is known.
			offsetToBOfPos = writer.BaseStream.Position;
			writer.NotCryptedWrite(BOfPos);
			writer.Write(Type);
			writer.Write((byte)0);
			writer.Write(Length);
			// Flag 1 marks the name as uncompressed UTF-16, which matches the Unicode bytes
			// written next.
			writer.Write((byte)1);
			writer.Write(System.Text.Encoding.Unicode.GetBytes(Name));
		}

		public void WriteBOfPos(WorkbookWriter writer, int value)
		{
			// This overwrites the placeholder in place through BaseStream, unencrypted as
			// NotCryptedWrite wrote it. It then seeks back to the end so later records are appended rather than
			// overwriting data.
			writer.Seek((int)offsetToBOfPos, System.IO.SeekOrigin.Begin);
			writer.BaseStream.Write(System.BitConverter.GetBytes(value), 0, 4);
			writer.Seek(0, System.IO.SeekOrigin.End);
		}
	}

	/// <summary>
	/// Contain name that can be find into the NAME record.
	/// </summary>
	internal struct CellName
	{
		/// <summary>
		/// Name of the definition.
		/// </summary>
		public readonly string 	name;
		/// <summary>
		/// Is the name hidden or not.
		/// </summary>
		public byte 	hidden;
		/// <summary>
		/// The start or finish of the cell range. Always have the lowest indecies.
		/// </summary>
		public readonly	ExcelCellAddress 	topLeft;
		/// <summary>
		/// The finish or start of the cell range. Always have the highest indecies.
		/// </summary>
		public readonly	ExcelCellAddress 	bottomRight;
		public short 	worksheetInd;
		public short 	externSheetInd;

		public CellName(GenericBiff genericBiff, _3DRefCollection _3DRefs)
		{
			
			try
			{
				System.IO.BinaryReader reader = new System.IO.BinaryReader(genericBiff.GetDataStream());
				short Options = reader.ReadInt16();
				if((Options&0x01) == 0x01)
					hidden = 1;
				else hidden = 0;
				reader.ReadByte();//customMenuLength
				byte descriptionLength = reader.ReadByte();
				short formulaLength = reader.ReadInt16();
				reader.ReadBytes(9);
				name = StringFactory.ReadSimpleAsciiString(reader, descriptionLength);

				// These built-in names are stored as a single code byte instead of text, and are
				// mapped here to their readable names.
				if (name.Length > 0 && (byte)name[0]==0x6)
					name = "Print_Area";
				if (name.Length > 0 && (byte)name[0]==0xD)
					name = "_xlnm._FilterDatabase";

				if (name.Length > 0 && (byte)name[0]==0x7)
					name = "_xlnm.Print_Titles";

				if(formulaLength > 0)
				{
					byte token = reader.ReadByte();
					// A single-cell reference takes 7 bytes: the 1-byte token, a 2-byte extern
					// sheet index, then a 2-byte row and a 2-byte column.
					if(token == 0x3A && formulaLength == 7)
					{
						externSheetInd = reader.ReadInt16();
						// The extern sheet index is resolved through the 3D reference table, and
						// the sheet actually addressed is the first sheet of that entry.
						worksheetInd = _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet;
						topLeft = new ExcelCellAddress(reader.ReadInt16(), reader.ReadInt16(), worksheetInd);
						bottomRight = topLeft;
					}
					else if(token == 0x3B && formulaLength == 11)
					{
						externSheetInd = reader.ReadInt16();
						worksheetInd = _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet;
						short top = reader.ReadInt16();
						short bottom = reader.ReadInt16();
						short first = reader.ReadInt16();
						short last = reader.ReadInt16();
						topLeft = new ExcelCellAddress(top, first, _3DRefs.GetExternSheet(externSheetInd).IndFirstSheet);
						bottomRight = new ExcelCellAddress(bottom, last, _3DRefs.GetExternSheet(externSheetInd).IndLastSheet);
					}
					else
					{
						externSheetInd = -1;
						worksheetInd = -1;
						topLeft = new ExcelCellAddress(0, 0, 0);
						bottomRight = new ExcelCellAddress(0, 0, 0);
					}

				}
				else
				{
					externSheetInd = -1;
					worksheetInd = -1;
					topLeft = new ExcelCellAddress(0, 0, 0);
					bottomRight = new ExcelCellAddress(0, 0, 0);
				}

				// If either corner resolved to a negative sheet, both sheet indices are reset to
				// -1.
				if(topLeft.WsheetIndex < 0 || bottomRight.WsheetIndex < 0)
				{
					externSheetInd = -1;
					worksheetInd = -1;
				}
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Name record.", e);
			}
		}

		internal CellName(string name, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
		{
			this.name = name;
			this.topLeft = topLeft;
			this.bottomRight = bottomRight;
			this.hidden = 0;
			// For a name built in code, the extern sheet index is simply the sheet index of the
			// top-left corner.
			externSheetInd = (short)topLeft.WsheetIndex;
			worksheetInd = externSheetInd;
		}

		internal CellName(CellName prototype, int worksheetIndex)
		{
			this.topLeft = prototype.topLeft;
			this.bottomRight = prototype.bottomRight;
			this.hidden = prototype.hidden;
			this.name = prototype.name;
			this.externSheetInd = (short)worksheetIndex;
			this.worksheetInd = prototype.worksheetInd;
		}

		/// <summary>
		/// Is it range?
		/// </summary>
		/// <returns>False if it's a single cell.</returns>
		public bool IsRange()
		{
			if(topLeft == bottomRight)
				return false;
			else return true;
		}

		/// <summary>
		/// Generate string representation of the area.
		/// </summary>
		/// <returns>String representation of the area.</returns>
		internal string GetAreaString(string worksheetName)
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append(worksheetName+"!");
			// The +1 converts zero-based indices into one-based reference numbers, so row index 4
			// is written as "$5". Each coordinate part is left out when either corner has a
			// negative index for it.
			if(topLeft.ColumnIndex >= 0 && bottomRight.ColumnIndex>=0)
			{
				str.Append("$");
				str.Append(ExcelColumn.ColumnIndexToName(topLeft.ColumnIndex+1));
			}
			if(topLeft.RowIndex >= 0 && bottomRight.RowIndex>=0)
			{
				str.Append("$");
				str.Append((topLeft.RowIndex+1));
			}
			if(IsRange())
			{
				str.Append(":");
				if(topLeft.ColumnIndex >= 0 && bottomRight.ColumnIndex>=0)
				{
					str.Append("$");
					str.Append(ExcelColumn.ColumnIndexToName(bottomRight.ColumnIndex+1));
				}
				if(topLeft.RowIndex >= 0 && bottomRight.RowIndex>=0)
				{
					str.Append("$");
					str.Append((bottomRight.RowIndex+1));
				}
			}
			return str.ToString();
		}

		/// <summary>
		/// The struct is returned as a copy with the new extern sheet index. Callers must use the
		/// return value, because this instance is not changed.
		/// </summary>
		internal CellName SetExternSheetInd(int sheetIndex)
		{
			return new CellName(this, sheetIndex);
		}

		public void WriteTo(WorkbookWriter writer)
		{
			bool range = false;
			if(topLeft != bottomRight)
				range = true;

			writer.NotCryptedWrite((short)BIFF8Types.Name);
			// The length field excludes the 4-byte header, so it must match the bytes written
			// below for the record to parse.
			writer.NotCryptedWrite((short)(StreamLength - 4));
			if(name == "Print_Area")
			{
				// Print_Area is written as a built-in name: 0x20 in the options, a name length of
				// 1, and the code byte 0x6 that the reader maps back. The sheet index is written
				// 1-based.
				writer.Write((short) 32);
				writer.Write((byte)0);
				writer.Write((byte)1);
				writer.Write((short)(range ? 11 : 7));
				writer.Write((short)0);
				writer.Write((short)(topLeft.WsheetIndex+1));
				writer.Write(0);
				writer.Write((byte)0);
				writer.Write((byte)0x6);
			}
			else
			{
				if(this.hidden == 1)
					writer.Write((short)1);
				else writer.Write((short)0);
				writer.Write((byte)0);
				writer.Write((byte)name.Length);
				if(range)
					writer.Write((short)(7+2+2));
				else writer.Write((short)7);
				writer.Write(0);
				writer.Write(0);
				writer.Write((byte)0);
				writer.Write(name.ToCharArray());
			}

			if(range)
			{
				writer.Write((byte)0x3B);
				writer.Write(externSheetInd);
				writer.Write((short)(topLeft.RowIndex));
				writer.Write((short)(bottomRight.RowIndex));
				writer.Write((short)(topLeft.ColumnIndex));
				writer.Write((short)(bottomRight.ColumnIndex));
			}
			else
			{
				writer.Write((byte)0x3A);
				writer.Write(externSheetInd);
				writer.Write((short)(topLeft.RowIndex));
				writer.Write((short)(topLeft.ColumnIndex));
			}
		}

		public long StreamLength
		{
			get
			{
				// This covers the 4-byte record header plus 15 fixed bytes (option 2, key 1, name
				// length 1, formula length 2, then 9 bytes written as int, int and byte). Add the
				// name length, or 1 for Print_Area's code byte, then 7 or 11 formula bytes. For
				// example, "Data" over a range gives 19 + 4 + 11 = 34.
				int length = 19;
				if(name == "Print_Area")
					length++;
				else length += name.Length;

				if(topLeft == bottomRight)
					length += 7;
				else length+=11;

				return length;
			}
		}
	}

	internal struct ColInfo
	{
		public short FirstColumn;
		public short LastColumn;
		public ushort Width;
		public short XFIndex;
		public short Option;

		public ColInfo(GenericBiff Biff)
		{
			try
			{
				System.IO.BinaryReader reader = new System.IO.BinaryReader(Biff.GetDataStream());
				FirstColumn = reader.ReadInt16();
				LastColumn = reader.ReadInt16();
				Width = reader.ReadUInt16();
				XFIndex = reader.ReadInt16();
				Option = reader.ReadInt16();
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
			}
		}

		public int Hidden
		{
			get
			{
				// Bit 0 of the options marks the column range as hidden.
				return Option&0x1;
			}
		}
	}

	/// <summary>
	/// Structure isn't used but handled.
	/// </summary>
	internal class ContinueRecord
	{
		public byte[] Data;

		public ContinueRecord(GenericBiff Biff)
		{
			// For any other record id, Data stays null.
			if(Biff.Id == (int)BIFF8Types.ContinueRecord)
			{
				Data = Biff.Data;
			}
		}

		public System.IO.Stream GetDataStream()
		{
			return new System.IO.MemoryStream(Data);
		}

		public System.IO.MemoryStream GetStream()
		{
			System.IO.MemoryStream MemoryStream = new System.IO.MemoryStream();
			System.IO.BinaryWriter BinaryWriter = new System.IO.BinaryWriter(MemoryStream);
			BinaryWriter.Write((short)BIFF8Types.ContinueRecord);
			BinaryWriter.Write((short)Data.Length);
			BinaryWriter.Write(Data);

			MemoryStream.Position = 0;
			return MemoryStream;
		}
	}

	internal class DBCell
	{
		public int		FirstRowOffset;
		public short[]  ArrayOffsets;
		private int Count;

		public DBCell(GenericBiff biff)
		{
			try
			{
				System.IO.Stream stream = new System.IO.MemoryStream(biff.Data);
				System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
				FirstRowOffset = reader.ReadInt32();
				// Everything after the 4-byte first-row offset is read as 2-byte offsets, and a
				// trailing odd byte is ignored. For example, 10 data bytes give 3 offsets.
				Count = (int)(stream.Length - stream.Position)/2;
				ArrayOffsets = new short[Count];
				for (int i = 0; i < Count; i++)
				{
					ArrayOffsets[i] = reader.ReadInt16();
				}
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of DBCell record.", e);
			}
		}

		public DBCell(int NumDBCellBlocks)
		{
			ArrayOffsets = new short[NumDBCellBlocks];
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)BIFF8Types.DBCell);
			// The length is the 4-byte first-row offset plus 2 bytes per stored offset.
			writer.NotCryptedWrite((short)(4+2*ArrayOffsets.Length));
			writer.Write(FirstRowOffset);
			foreach(short num in ArrayOffsets)
			{
				writer.Write(num);
			}
		}
	}

	internal class DefColWidth
	{
		private short _Width;

		public DefColWidth(GenericBiff Biff)
		{
			try
			{
				System.IO.BinaryReader reader = new System.IO.BinaryReader(Biff.GetDataStream());
				this.Width = reader.ReadInt16();
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of DefColWidth record.", e);
			}
		}

		public DefColWidth()
		{
			// The default width is 8 when no DefColWidth record was read.
			_Width = 8;
		}

		public short Width
		{
			get 
			{
				return _Width;
			}
			set
			{
				
				_Width = value;
			}
		}
	}

	internal class DefinedStyle
	{
		byte[] Data;

		public DefinedStyle(GenericBiff Biff)
		{
			try
			{
				Data = new byte[Biff.Length];
				Data = Biff.Data;
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of DefinedStyle record.", e);
			}
		}

		public System.IO.MemoryStream GetStream()
		{
			System.IO.MemoryStream MemoryStream = new System.IO.MemoryStream();
			System.IO.BinaryWriter BinaryWriter = new System.IO.BinaryWriter(MemoryStream);
			BinaryWriter.Write((short)BIFF8Types.DefinedStyle);//id
			BinaryWriter.Write((short)Data.Length);//length
			BinaryWriter.Write(Data);
			MemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
			return MemoryStream;
		}

		public long WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)BIFF8Types.DefinedStyle);//id
			writer.NotCryptedWrite((short)Data.Length);//length
			writer.Write(Data);
			return StreamLength;
		}

		public long StreamLength
		{
			get
			{
				// This is the data plus the 4-byte id and length header written by WriteTo.
				return 4 + Data.Length;
			}
		}
	}

	internal class GenericBiff
	{
		public	short		Id;
		public	short		Length;
		public	byte[]		Data;

		public GenericBiff(System.IO.Stream InputStream)
		{
			try
			{
				//initializing the generic header
				System.IO.BinaryReader reader = new System.IO.BinaryReader(InputStream);
				this.Id = reader.ReadInt16();
				this.Length = reader.ReadInt16();
				// If the stream ends early, ReadBytes returns fewer bytes than Length instead of
				// throwing.
				this.Data = reader.ReadBytes((int)Length);
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of GenericBiff record.", e);
			}
		}

		public System.IO.Stream GetDataStream()
		{
			return new System.IO.MemoryStream(Data);
		}

		public void WriteTo(WorkbookWriter writer)
		{
			// The header is written back from the stored Id and Length, so Data must not change
			// size without updating Length.
			writer.NotCryptedWrite(Id);
			writer.NotCryptedWrite(Length);
			writer.Write(Data);
		}
	}

	internal class Pls
	{
		private byte[] data;

		public Pls()
		{}

		/// <summary>
		/// Init must run before GetData, GetStream or Length, because data is null until then.
		/// </summary>
		public void Init()
		{
			data = (byte[]) Resource.ResourceManager.GetObject("Pls");
		}

		public byte[] GetData()
		{
			return data;
		}

		public System.IO.MemoryStream GetStream()
		{
			return new System.IO.MemoryStream(data);
		}

		public long Length
		{
			get 
			{
				return data.Length;
			}
		}
	}

	internal class Protect
	{
		public bool protect;

		public Protect(GenericBiff Biff)
		{
			try
			{
				// Only the value 1 means protected. An empty record makes the index fail, and that
				// failure is reported as a format exception.
				if(Biff.Data[0] == 1)
					protect = true;
				else protect = false;
			}
			catch(Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
			}
		}
	}
	#endregion

}
