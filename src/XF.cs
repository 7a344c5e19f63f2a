/*
 * Holds one cell format and moves it between a binary XF record, a BasicExcelCellStyle and an xf
 * element of spreadsheet XML. The binary constructor unpacks bit fields, resolving font and format
 * through the given collections and colors through ColorPalette. The XML constructor resolves ids
 * through the font, format, border and fill collections, while the style constructor copies values
 * and looks up font and format indices. CreateTagXf writes an xf element from the four Ind fields
 * plus the alignment and protection fields. The equality operators compare most of the unpacked
 * fields.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing;

namespace Docs.Excel
{
	/// <summary>
	/// Fields are public and set by whichever constructor built the object. Fields a constructor
	/// does not touch keep 0, null or an empty Color. No constructor sets IndPatternFill or
	/// IndBorder, so they must be assigned before CreateTagXf if nonzero ids are wanted.
	/// </summary>
	internal class XF
	{
		public ExcelCellFont	FontItem;
		public string			FormatString;

		public byte	Locked;
		public byte	Hidden;
		public byte	CellStyle;
		public byte	Prefix;
		public ushort	Parent;

		public byte	HAlignment;
		public byte	Wrapped;
		public byte	VAlignment;
		public byte	JustLast;
		public byte	Rotation;

		public byte	Indent;

		public byte	ShrinkToFit;

		public byte	MergeCell;
		public byte	ReadingOrder;

		public byte	AtrNum;
		public byte	AtrFnt;
		public byte	AtrAlc;
		public byte	AtrBdr;
		public byte	AtrPat;
		public byte	AtrProt;

		public byte	LeftLineStyle;
		public byte RightLineStyle;
		public byte	TopLineStyle;
		public byte	BottomLineStyle;

		public Color LeftLineColor;
		public Color RightLineColor;

		public byte	Diagonal;

		public Color	TopLineColor;
		public Color	BottomLineColor;
		public Color	DiagonalLineColor;
		public byte	DiagonalLineStyle;

		public byte	PatternFill;

		public Color	PatternForeColor;
		public Color	BackGroundColor;

		public byte	SXButton;

		/// <summary>
		/// These are scratch holders for the packed words while the binary constructor unpacks
		/// them, and they keep the last word read.
		/// </summary>
		private ushort	TempShort;
		private uint	TempInt;

        /// <summary>
        /// IndFont is set by the binary and style constructors and IndFormat only by the style
        /// constructor. Both are compared by ==, while FontItem and FormatString are not.
        /// </summary>
        public Int16 IndFont;
        public Int16 IndFormat;
        public int IndPatternFill;
        public int IndBorder;

		/// <summary>
		/// Reads the record's data in a fixed order: font index, format index, then seven packed
		/// words whose bit fields fill the fields below. The format index only fetches FormatString
		/// and is not kept in IndFormat. A failed read or lookup is rethrown as
		/// ExcelDataFormatException.
		/// </summary>
		public XF(GenericBiff Biff, ExcelCellFontCollection Fonts, FormatCollection Formats)
		{
			try
			{
				BinaryReader BinReader = new BinaryReader(Biff.GetDataStream());

				IndFont = (Int16)BinReader.ReadUInt16();
				FontItem = Fonts[IndFont];
				FormatString = Formats[BinReader.ReadUInt16()].FormatString;
            
				// Bits 0 to 3 are single flags and bits 4 to 15 hold the parent index. For
				// example, 0xFFF5 gives Locked 1, Hidden 0, CellStyle 1, Prefix 0 and Parent
				// 0xFFF.
				TempShort = BinReader.ReadUInt16();
				Locked		= Convert.ToByte( TempShort & 0x00000001);
				Hidden		= Convert.ToByte((TempShort & 0x00000002) >> 1);
				CellStyle	= Convert.ToByte((TempShort & 0x00000004) >> 2);
				Prefix		= Convert.ToByte((TempShort & 0x00000008) >> 3);
				Parent		= Convert.ToUInt16((TempShort & 0x0000FFF0) >> 4);

				// Horizontal alignment is in bits 0 to 2, wrap in bit 3, vertical in bits 4 to 6,
				// JustLast in bit 7 and rotation in the high byte. For example, 0x5A21 gives
				// HAlignment 1, Wrapped 0, VAlignment 2, JustLast 0 and Rotation 90.
				TempShort = BinReader.ReadUInt16();
				HAlignment	= Convert.ToByte(TempShort & 0x00000007);
				Wrapped		= Convert.ToByte((TempShort & 0x00000008) >> 3);
				VAlignment	= Convert.ToByte((TempShort & 0x00000070) >> 4);
				JustLast	= Convert.ToByte((TempShort & 0x00000080) >> 7);
				Rotation	= Convert.ToByte((TempShort & 0x0000FF00) >> 8);

				// Indent takes bits 0 to 3, and the next three fields take bit 4, bit 5 and bits 6
				// to 7. Bits 8 and 9 are not read, and the six Atr flags are bits 10 to 15.
				TempShort = BinReader.ReadUInt16();
				Indent			= Convert.ToByte(TempShort & 0x0000000F);
				ShrinkToFit		= Convert.ToByte((TempShort & 0x00000010) >> 4);
				MergeCell		= Convert.ToByte((TempShort & 0x00000020) >> 5);
				ReadingOrder	= Convert.ToByte((TempShort & 0x000000C0) >> 6);
				AtrNum			= Convert.ToByte((TempShort & 0x00000400) >> 10);
				AtrFnt			= Convert.ToByte((TempShort & 0x00000800) >> 11);
				AtrAlc			= Convert.ToByte((TempShort & 0x00001000) >> 12);
				AtrBdr			= Convert.ToByte((TempShort & 0x00002000) >> 13);
				AtrPat			= Convert.ToByte((TempShort & 0x00004000) >> 14);
				AtrProt			= Convert.ToByte((TempShort & 0x00008000) >> 15);

				// Each side takes one nibble, low to high: left, right, top, bottom. For example,
				// 0x2101 gives styles 1, 0, 1 and 2.
				TempShort = BinReader.ReadUInt16();
				LeftLineStyle	= Convert.ToByte(TempShort & 0x0000000F);
				RightLineStyle	= Convert.ToByte((TempShort & 0x000000F0) >> 4);
				TopLineStyle	= Convert.ToByte((TempShort & 0x00000F00) >> 8);
				BottomLineStyle	= Convert.ToByte((TempShort & 0x0000F000) >> 12);

				// The left color index is in bits 0 to 6 and the right in bits 7 to 13, with the
				// two diagonal flags in bits 14 and 15.
				TempShort = BinReader.ReadUInt16();
				Int16 tempIndex = Convert.ToInt16(TempShort & 0x0000007F);
				LeftLineColor	= ColorPalette.GetColor(tempIndex);
				tempIndex = Convert.ToInt16((TempShort & 0x00003F80) >> 7);
				RightLineColor	= ColorPalette.GetColor(tempIndex);
				Diagonal		= Convert.ToByte((TempShort & 0x0000C000) >> 14);

				// In this 32-bit word, the top, bottom and diagonal colors are 7-bit indices
				// starting at bits 0, 7 and 14. Diagonal style is in bits 21 to 24 and the fill
				// pattern in bits 26 to 31, while bit 25 is not read.
				TempInt = BinReader.ReadUInt32();
				tempIndex = Convert.ToInt16(TempInt & 0x0000007F);
				TopLineColor		= ColorPalette.GetColor(tempIndex);
				tempIndex = Convert.ToInt16((TempInt & 0x00003F80) >> 7);
				BottomLineColor	= ColorPalette.GetColor(tempIndex);
				tempIndex = Convert.ToInt16((TempInt & 0x001FC000) >> 14);
				DiagonalLineColor = ColorPalette.GetColor(tempIndex);
				DiagonalLineStyle	= Convert.ToByte((TempInt & 0x01E00000) >> 21);
				PatternFill			= Convert.ToByte((TempInt & 0xFC000000) >> 26);

				// Pattern and background colors use the same 7-bit layout as the left and right
				// colors, and bit 14 sets SXButton. Bit 15 is not read.
				TempShort = BinReader.ReadUInt16();
				tempIndex = Convert.ToInt16(TempShort & 0x0000007F);
				PatternForeColor= ColorPalette.GetColor(tempIndex);
				tempIndex = Convert.ToInt16((TempShort & 0x00003F80) >> 7);
				BackGroundColor = ColorPalette.GetColor(tempIndex);
				SXButton		= Convert.ToByte((TempShort & 0x00004000) >> 14);
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of XF record.", e);
			}
		}

		/// <summary>
		/// Copies a style's settings. Font and format become indices through the collections, and
		/// merge state becomes 0 or 1. FontItem, FormatString, Parent, CellStyle, JustLast,
		/// ReadingOrder, Prefix, SXButton and the Atr flags stay at their defaults.
		/// </summary>
		public XF(BasicExcelCellStyle Style, ExcelCellFontCollection Fonts, FormatCollection Formats)
		{
            IndFont = Fonts.GetFontIndex (Style._Font);
            IndFormat = Formats.GetFormatIndex(Style._StringFormat);

            Hidden = Style._Hidden;
            Locked = Style._Locked;
            Rotation = (byte)Style._Rotation;
			
			VAlignment = (byte)Style._VAlignment;
            Wrapped = Style._WrapText;
            HAlignment = (byte)Style._HAlignment;
            
            if (Style.IsMerged) MergeCell = 1; else MergeCell = 0;

            ShrinkToFit = Style._ShrinkToFit; 
            Indent = (byte)Style._Indent;

            BottomLineStyle = (byte)Style.Borders.BottomLineStyle;
            TopLineStyle = (byte)Style.Borders.TopLineStyle;
            RightLineStyle = (byte)Style.Borders.RightLineStyle;
            LeftLineStyle = (byte)Style.Borders.LeftLineStyle;
            Diagonal = (byte)Style.Borders.Diagonal;
            RightLineColor = Style.Borders.RightLineColor;
            LeftLineColor = Style.Borders.LeftLineColor;
            PatternFill = (byte)Style._PatternFillStyle;
			DiagonalLineStyle = (byte)Style.Borders.DiagonalLineStyle;
			DiagonalLineColor = Style.Borders.DiagonalLineColor;
			BottomLineColor	= Style.Borders.BottomLineColor;
			TopLineColor = Style.Borders.TopLineColor;
			PatternForeColor = Style._PatternForeColor;
			BackGroundColor = Style._BackgroundColor;
		}

		/// <summary>
		/// Starts from Locked 1 and the default alignments below, then applies the xf attributes in
		/// document order, and an attribute name not in the switch throws. Protection is read after
		/// the loop, so applyProtection works wherever it stands among the attributes. IndFont and
		/// IndFormat are not set here.
		/// </summary>
		public XF(XmlNode XmlXF, ExcelCellFontCollection Fonts, FormatCollection Formats, XmlBorderCollection XmlBorders, XmlFillCollection XmlFills)
		{
			bool applyProtection = false;

			Locked = 1;

			XmlNodeList xmlnodelist = XmlXF.ChildNodes;

            VAlignment = 2;
			HAlignment = 0;

            XmlAttributeCollection xmlXfAttributes = XmlXF.Attributes;

            foreach (XmlAttribute xmlAttribute in xmlXfAttributes)
            {
                switch (xmlAttribute.Name)
                {
                    case "applyAlignment":
                        // The alignment child is read only when applyAlignment is "1" or "true"; otherwise
                        // the defaults above stay.
                        if (XmlBoolean.ToBit(xmlAttribute.Value) == "1")
                            foreach (XmlNode childNode in xmlnodelist)
                                if (childNode.Name == "alignment")
                                    SetAlignment(childNode);
                        break;

                    // The apply flags for border, fill, font and number format are accepted but
                    // have no effect, and the ids below are applied regardless of them.
                    case "applyBorder": break;
                    case "applyFill": break;
                    case "applyFont": break;
                    case "applyNumberFormat": break;
                    case "applyProtection":
                        if (XmlBoolean.ToBit(xmlAttribute.Value) == "1")
                            applyProtection = true;
                        break;

                    // borderId and fillId must parse as an int and serve as keys into the border
                    // or fill collection, whose values are copied onto the fields.
                    case "borderId":
                        if (int.TryParse(xmlAttribute.Value, out int borderId))
                        {
                            SetBorders(XmlBorders[borderId]);
                            break;
                        }
                        else
                            throw new ExcelDataFormatException("Incorrect value of borderId attribute of xf. Value of borderId attribute = \"" + xmlAttribute.Value + "\".");

                    case "fillId":
                        if (int.TryParse(xmlAttribute.Value, out int fillId))
                        {
                            SetFill(XmlFills[fillId]);
                            break;
                        }
                        else
                            throw new ExcelDataFormatException("Incorrect value of fillId attribute of xf. Value of fillId attribute = \"" + xmlAttribute.Value + "\".");

                    // Font ids are shifted by 6 before the lookup, so fontId 0 selects Fonts[6]
                    // and fontId 3 selects Fonts[9].
                    case "fontId":
                        if (int.TryParse(xmlAttribute.Value, out int fontId))
                        {
                            FontItem = Fonts[fontId + 6];
                            break;
                        }
                        else
                            throw new ExcelDataFormatException("Incorrect value of fontId attribute of xf. Value of fontId attribute = \"" + xmlAttribute.Value + "\".");

                    // numFmtId must fit in an Int16. The format string is resolved now, and the id
                    // itself is not kept.
                    case "numFmtId":
                        if (Int16.TryParse(xmlAttribute.Value, out Int16 numFmtId))
                        {
                            FormatString = Formats.GetFormatString(numFmtId);
                            break;
                        }
                        else
                            throw new ExcelDataFormatException("Incorrect value of fontId attribute of xf. Value of fontId attribute = \"" + xmlAttribute.Value + "\".");

                    // These three attributes are accepted and ignored, so they do not reach the
                    // unknown-attribute exception.
                    case "pivotButton": break;
                    case "quotePrefix": break;
                    case "xfId": break;

                    default:
                        throw new ExcelDataFormatException("Unknown attribute name of xf. Name of unknown attribute - \"" + xmlAttribute.Name + "\".");
                }
            }

			if(applyProtection)
			{
				foreach(XmlNode childNode in XmlXF.ChildNodes)
				{
					if(childNode.Name == "protection")
					{
						foreach(XmlAttribute xmlAttribute in childNode.Attributes)
						{
							if(xmlAttribute.Name == "locked")
							{
								// Only "0" or "false" unlocks; any other value, or no locked attribute,
								// leaves Locked at 1.
								if(XmlBoolean.ToBit(xmlAttribute.Value) == "0")
									Locked = 0;
								else
									Locked = 1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies alignment attributes onto the fields. An unknown name throws, and the boolean
		/// attributes treat only "1" or "true" as true.
		/// </summary>
		private void SetAlignment(XmlNode AlignmentNode)
		{
			XmlAttributeCollection xmlAlignmentAttributes = AlignmentNode.Attributes;

			foreach(XmlAttribute xmlAlignmentAttribute in xmlAlignmentAttributes)
			{
				switch (xmlAlignmentAttribute.Name)
				{
					case "horizontal": 
						HAlignment = GetHorizontalAlignment(xmlAlignmentAttribute.Value);
						break;
					
					// indent and textRotation parse as a byte, so a value outside 0 to 255, or any
					// non-numeric value, throws.
					case "indent":
						if(!Byte.TryParse(xmlAlignmentAttribute.Value, out Indent))
							throw new ExcelDataFormatException("Incorrect value of indent attribute of xf. Value of indent attribute = \"" + xmlAlignmentAttribute.Value + "\".");
						break;

					case "justifyLastLine":
						if(XmlBoolean.ToBit(xmlAlignmentAttribute.Value) == "1")
							JustLast = 1;
						else
							JustLast = 0;
						break;
					
					// Only the literal "1" sets ReadingOrder to 1. This value does not go through
					// XmlBoolean, so "true" or "2" give 0.
					case "readingOrder":
						if(xmlAlignmentAttribute.Value == "1")
							ReadingOrder = 1;
						else
							ReadingOrder = 0;
						break;

					// relativeIndent is accepted and ignored.
					case "relativeIndent": break;

					case "shrinkToFit":
						if(XmlBoolean.ToBit(xmlAlignmentAttribute.Value) == "1")
							ShrinkToFit = 1;
						else
							ShrinkToFit = 0;
						break;
					
					case "textRotation":
						if(!Byte.TryParse(xmlAlignmentAttribute.Value, out Rotation))
							throw new ExcelDataFormatException("Incorrect value of textRotation attribute of xf. Value of textRotation attribute = \"" + xmlAlignmentAttribute.Value + "\".");
						break;
					
					case "vertical":
						VAlignment = GetVerticalAlignment(xmlAlignmentAttribute.Value);
						break;
					
					case "wrapText":
						if(XmlBoolean.ToBit(xmlAlignmentAttribute.Value) == "1")
							Wrapped = 1;
						else
							Wrapped = 0;
						break;

					default:
						throw new ExcelDataFormatException("Unknown attribute name of alignment. Name of unknown attribute - \"" + xmlAlignmentAttribute.Name + "\".");
				}
			}
		}

		/// <summary>
		/// Maps an alignment word to its TypeOfHAlignment value as the inverse of
		/// GetHAlignmentName, and an unlisted word throws.
		/// </summary>
		private byte GetHorizontalAlignment(string Value)
		{
			switch (Value)
			{
				case "center"			: return (byte)TypeOfHAlignment.Center;
				case "centerContinuous" : return (byte)TypeOfHAlignment.CenterAcrossSelection;
				case "distributed"		: return (byte)TypeOfHAlignment.Distributed;
				case "fill"				: return (byte)TypeOfHAlignment.Fill;
				case "general"			: return (byte)TypeOfHAlignment.General;
				case "justify"			: return (byte)TypeOfHAlignment.Justify;
				case "left"				: return (byte)TypeOfHAlignment.Left;
				case "right"			: return (byte)TypeOfHAlignment.Right;
				default: throw new ExcelDataFormatException("Unknown value of horizontal alignment attribute of xf. Value of horizontal alignment attribute = \"" + Value + "\".");
			}
		}

		/// <summary>
		/// Maps a vertical alignment word to its TypeOfVAlignment value, and an unlisted word
		/// throws.
		/// </summary>
		private byte GetVerticalAlignment(string Value)
		{
			switch (Value)
			{
				case "bottom"			: return (byte)TypeOfVAlignment.Bottom;
				case "center"			: return (byte)TypeOfVAlignment.Center;
				case "distributed"		: return (byte)TypeOfVAlignment.Distributed;
				case "justify"			: return (byte)TypeOfVAlignment.Justify;
				case "top"				: return (byte)TypeOfVAlignment.Top;
				default: throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
			}
		}

		/// <summary>
		/// Copies all eleven border fields from the parsed border and changes nothing else.
		/// </summary>
		private void SetBorders(XmlBorder Border)
		{
			LeftLineStyle	= Border.LeftLineStyle;
			LeftLineColor	= Border.LeftLineColor;
			RightLineStyle	= Border.RightLineStyle;
			RightLineColor	= Border.RightLineColor;
			TopLineStyle	= Border.TopLineStyle;
			TopLineColor	= Border.TopLineColor;
			BottomLineStyle	= Border.BottomLineStyle;
			BottomLineColor	= Border.BottomLineColor;
			Diagonal		= Border.Diagonal;
			DiagonalLineStyle = Border.DiagonalLineStyle;
			DiagonalLineColor = Border.DiagonalLineColor;
		}

		/// <summary>
		/// Copies the fill pattern and its two colors from the parsed fill.
		/// </summary>
		private void SetFill(XmlFill Fill)
		{
			PatternFill			= Fill.FillType;
			PatternForeColor	= Fill.ForegroundColor;
			BackGroundColor		= Fill.BackgroundColor;
		}
		
		/// <summary>
		/// Builds one xf element as text. Ids go out first, and each apply flag appears only when
		/// its id or settings are not the default. Child elements appear only when alignment or
		/// protection are not the default, and otherwise the tag self-closes. For example,
		/// IndFormat 0, IndFont 5, IndPatternFill 2 and IndBorder 0, with default alignment, Locked
		/// 1 and Hidden 0, give &lt;xf numFmtId="0" fontId="4" fillId="2" borderId="0" xfId="0"
		/// applyFont="1" applyFill="1" /&gt;.
		/// </summary>
		public string CreateTagXf()
		{
            bool alignment = false;
            bool protection = false;

            // Only horizontal, vertical, rotation and wrap decide whether an alignment child is
            // written. Indent, ShrinkToFit, JustLast and ReadingOrder are never written.
            if(HAlignment != (byte)TypeOfHAlignment.General ||
               VAlignment != (byte)TypeOfVAlignment.Bottom ||
			   Rotation != 0 ||
               Wrapped != 0)
                alignment = true;

            if (Locked == 0 ||
                Hidden == 1)
                protection = true;

            StringBuilder xfTag = new StringBuilder();

            xfTag.Append("<xf numFmtId=\"" + IndFormat.ToString());

			// Indices above 4 drop by one: 5 becomes 4 and 7 becomes 6, while 0..4 stay. Only the
			// written value shifts; the field keeps its index, so calls agree.
			Int16 XmlFont = IndFont;
			if (XmlFont > 4) XmlFont--;

            xfTag.Append("\" fontId=\"" + XmlFont.ToString());
            xfTag.Append("\" fillId=\"" + IndPatternFill.ToString());
            xfTag.Append("\" borderId=\"" + IndBorder.ToString() + "\" xfId=\"0\"");

            // applyFont tests IndFont, not the shifted XmlFont, and for non-negative indices the
            // two are zero only together.
            if(IndFont != 0)
                xfTag.Append(" applyFont=\"1\"");

            if(IndFormat != 0)
                xfTag.Append(" applyNumberFormat=\"1\"");

            if(IndPatternFill != 0)
				xfTag.Append(" applyFill=\"1\"");
			
			if(IndBorder != 0)
	            xfTag.Append(" applyBorder=\"1\"");
			
			if(alignment)
	            xfTag.Append(" applyAlignment=\"1\"");
			
			if(protection)
				xfTag.Append(" applyProtection=\"1\"");

            if(alignment || protection)
            {
                xfTag.Append(">");

                if (alignment)
                {
                    xfTag.Append("<alignment");

                    if (HAlignment != (byte)TypeOfHAlignment.General) xfTag.Append(" horizontal=\"" + GetHAlignmentName(HAlignment) + "\"");
                    if (VAlignment != (byte)TypeOfVAlignment.Bottom) xfTag.Append(" vertical=\"" + GetVAlignmentName (VAlignment) + "\"");
                    
					if (Rotation != 0) xfTag.Append(" textRotation=\"" + Rotation.ToString() + "\"");
                    if (Wrapped != 0) xfTag.Append(" wrapText=\"1\"");

                    xfTag.Append("/>");
                }

                // The protection child writes both values, so Locked 0 with Hidden 0 gives
                // <protection locked="0" hidden="0" />.
                if ((Locked == 0) || (Hidden == 1)) xfTag.Append("<protection locked=\"" + Locked.ToString() + "\" hidden=\"" + Hidden + "\" />");

                xfTag.Append("</xf>");
            }
            else
                xfTag.Append(" />");

            return xfTag.ToString();
		}

		/// <summary>
		/// This is the inverse of GetHorizontalAlignment, so a value read from XML writes back as
		/// the same word. A value outside TypeOfHAlignment throws.
		/// </summary>
		private string GetHAlignmentName(byte Value)
		{
			switch (Value)
			{
				case (byte)TypeOfHAlignment.Center: return "center";
				case (byte)TypeOfHAlignment.CenterAcrossSelection: return "centerContinuous";
				case (byte)TypeOfHAlignment.Distributed: return "distributed";
				case (byte)TypeOfHAlignment.Fill: return "fill";
				case (byte)TypeOfHAlignment.General: return "general";
				case (byte)TypeOfHAlignment.Justify: return "justify";
				case (byte)TypeOfHAlignment.Left: return "left";
				case (byte)TypeOfHAlignment.Right: return "right";
				default: throw new ExcelDataFormatException("incorrect value of horizontal alignment. Value of horizontal alignment = \"" + Value.ToString() + "\".");
			}
		}

		/// <summary>
		/// This is the inverse of GetVerticalAlignment, and an unlisted value throws.
		/// </summary>
		private string GetVAlignmentName(byte Value)
		{
			switch (Value)
			{
				case (byte)TypeOfVAlignment.Bottom: return "bottom";
				case (byte)TypeOfVAlignment.Center: return "center";
				case (byte)TypeOfVAlignment.Distributed: return "distributed";
				case (byte)TypeOfVAlignment.Justify: return "justify";
				case (byte)TypeOfVAlignment.Top: return "top";
				default: throw new ExcelDataFormatException("Unknown value of vertical alignment attribute of xf. Value of vertical alignment attribute = \"" + Value + "\".");
			}
		}

		/// <summary>
		/// Two null references compare equal, and one null makes them differ. Otherwise fields are
		/// compared one by one, and the first difference returns false. FontItem, FormatString,
		/// Prefix, SXButton, the Atr flags, IndPatternFill and IndBorder are not compared, so
		/// formats differing only there count as equal.
		/// </summary>
		public static bool operator ==(XF lhs, XF rhs)
		{
			if((object)lhs == null || (object)rhs == null) return (object)lhs == (object)rhs;

			// System.Drawing.Color equality also compares whether a color is named, so a named
			// color and the same ARGB value built from numbers count as different.
			if(lhs.BackGroundColor != rhs.BackGroundColor) return false;
			if(lhs.BottomLineColor != rhs.BottomLineColor) return false;
			if(lhs.BottomLineStyle != rhs.BottomLineStyle) return false;
			if(lhs.CellStyle != rhs.CellStyle) return false;
			
			if(lhs.Diagonal != rhs.Diagonal) return false;
			if(lhs.DiagonalLineColor != rhs.DiagonalLineColor) return false;
			if(lhs.DiagonalLineStyle != rhs.DiagonalLineStyle) return false;
			if(lhs.IndFont != rhs.IndFont) return false;
			if(lhs.IndFormat != rhs.IndFormat) return false;
			if(lhs.HAlignment != rhs.HAlignment) return false;
			if(lhs.Hidden != rhs.Hidden) return false;
			if(lhs.Indent != rhs.Indent) return false;
			if(lhs.JustLast != rhs.JustLast) return false;
			if(lhs.LeftLineColor != rhs.LeftLineColor) return false;
			if(lhs.LeftLineStyle != rhs.LeftLineStyle) return false;
			if(lhs.Locked != rhs.Locked) return false;
			if(lhs.MergeCell != rhs.MergeCell) return false;
			if(lhs.Parent != rhs.Parent) return false;
			if(lhs.PatternFill != rhs.PatternFill) return false;
			if(lhs.PatternForeColor != rhs.PatternForeColor) return false;
			if(lhs.ReadingOrder != rhs.ReadingOrder) return false;
			if(lhs.RightLineColor != rhs.RightLineColor) return false;
			if(lhs.RightLineStyle != rhs.RightLineStyle) return false;
			if(lhs.Rotation != rhs.Rotation) return false;
			if(lhs.ShrinkToFit != rhs.ShrinkToFit) return false;
			if(lhs.TopLineColor != rhs.TopLineColor) return false;
			if(lhs.TopLineStyle != rhs.TopLineStyle) return false;
			if(lhs.VAlignment != rhs.VAlignment) return false;
			if(lhs.Wrapped != rhs.Wrapped) return false;

			return true;
		}

		/// <summary>
		/// This is the negation of ==, with the same null handling.
		/// </summary>
		public static bool operator !=(XF lhs, XF rhs)
		{
			if (lhs == rhs)
				return false;

			return true;
		}
		
		/// <summary>
		/// A non-XF argument fails the cast and returns false. A null argument casts to a null XF,
		/// and == then returns false because this is not null.
		/// </summary>
		public override bool Equals(Object obj)
		{
			XF rhs;
			try
			{
				rhs = (XF)obj;
			}
			catch (Exception)
			{
				return false;
			}
			return (this == rhs);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
