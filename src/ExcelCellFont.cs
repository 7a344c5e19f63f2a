/*
 * Holds a cell font in binary-record units and converts it between the binary font record and XML.
 * A font is read from a GenericBiff stream or an XML element, and written back by GetStream,
 * WriteTo, CreateTagFont or CreateTagRichFont. Public properties translate those units into
 * caller-facing values: Size gives whole points from twentieths, and Bold, Italic and Strikeout
 * are views over the weight and the attribute bits. Equality and hashing compare fonts by value
 * over height, attribute bits, weight, color, name, script and underline.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Text;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Font of a cell style, kept in the binary record's units: height in twentieths of a point,
    /// italic and strikeout as bits 2 and 8 of _Attributes, and weight 400 or 700 for bold. The same
    /// object serves the binary record and both XML forms, the font element and the rich-text run.
    /// </summary>
    public class ExcelCellFont
    {
        /// <summary>
        /// Size reads this with integer division by 20, so a height of 210 (10.5 pt) reads back as
        /// 10.
        /// </summary>
        internal Int16 _Height;
        /// <summary>
        /// Only bits 2 and 8 are interpreted. A binary record may bring other bits; == still
        /// compares them, but the Italic and Strikeout setters drop them when clearing.
        /// </summary>
        internal Int16 _Attributes;
        internal TypeOfScript _Script;
        internal Color _Color;
        /// <summary>
        /// Bold reads true only at exactly 700, so any other weight from a binary record, such as
        /// 600, reads as not bold.
        /// </summary>
        internal Int16 _BoldStyle;
        internal TypeOfUnderline _Underline;
        /// <summary>
        /// _Family, _CharSet and _Reserved round-trip through the binary record and the copy
        /// constructor. They play no part in ==, and the XML strings write fixed family and charset
        /// values instead.
        /// </summary>
        internal Byte _Family;
        internal Byte _CharSet;
        internal Byte _Reserved;
        internal String _Name;

        /// <summary>
        /// Defaults to an 11-point (220) Calibri font at weight 400, with the palette's window-text
        /// color and no script or underline.
        /// </summary>
        internal ExcelCellFont()
        {
            _Height = 220;
            _Attributes = 0;

            this._Script = TypeOfScript.None;
            _Color = ColorPalette.KnownColor_WindowText;
            this._BoldStyle = 400;
            _Underline = TypeOfUnderline.None;

            _Family = 0;
            _CharSet = 204;
            _Reserved = 11;
            _Name = "Calibri";
        }

        /// <summary>
        /// Reads the fields in their stored order, and each read advances the stream, so moving one
        /// line shifts every later field. Any failure, such as the stream ending early, is rethrown
        /// as ExcelDataFormatException with the cause attached.
        /// </summary>
        internal ExcelCellFont(GenericBiff Biff)
        {
            try
            {
                BinaryReader storage = new BinaryReader(Biff.GetDataStream());
                this._Height = storage.ReadInt16();
                this._Attributes = storage.ReadInt16();

                // A color index the palette rejects falls back to window text instead of failing
                // the whole record.
                try
                {
                    this._Color = ColorPalette.GetColor(storage.ReadInt16());
                }
                catch (ExcelIndexException)
                {
                    this._Color = ColorPalette.KnownColor_WindowText;
                }
                this._BoldStyle = storage.ReadInt16();
                // Script is stored as 16 bits, while underline, family, charset and reserved are
                // single bytes.
                this._Script = (TypeOfScript)storage.ReadInt16();
                this._Underline = (TypeOfUnderline)storage.ReadByte();
                this._Family = storage.ReadByte();
                this._CharSet = storage.ReadByte();
                this._Reserved = storage.ReadByte();
                // The name is a one-byte character count followed by the string, so a name read
                // here is at most 255 characters.
                Byte nameLength = storage.ReadByte();
                this._Name = StringFactory.ReadComplexString(storage, (Int32)nameLength);
            }
            catch (Exception _Ex)
            {
                throw new ExcelDataFormatException("Invalid data of ExcelCellFont record.", _Ex);
            }
        }

        /// <summary>
        /// Parses a font or rich-text run element child by child. A field with no matching child
        /// keeps the weight 400 set here or the runtime default, such as zero height and a null
        /// name. Any child name not listed throws, while the listed no-op names are accepted and
        /// dropped.
        /// </summary>
        internal ExcelCellFont(XmlNode XmlFont)
        {
            this._BoldStyle = 400;
            XmlNodeList childrenNodes = XmlFont.ChildNodes;
            foreach (XmlNode _Node in childrenNodes)
            {
                switch (_Node.Name)
                {
                    // Presence alone sets bold; a val attribute on b, i or strike is never read.
                    case "b":
                        {
                            this._BoldStyle = 700;
                        }
                        break;
                    case "charset":
                        XmlAttributeCollection AttributesOfFontElementCharset = _Node.Attributes;
                        XmlAttribute _Attr = AttributesOfFontElementCharset["val"];
                        if (_Attr == null)
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"charset\" element of font.");
                        }
                        // Byte.TryParse accepts only 0 to 255, so a charset of 300 throws.
                        if (!Byte.TryParse(_Attr.InnerText, out this._CharSet))
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"charset\" element. val = " + AttributesOfFontElementCharset["val"].InnerText + ".");
                        }
                        break;
                    case "color":
                        this._Color = XmlColor.GetColor(_Node);
                        break;
                    case "condence":
                        break;
                    case "extend":
                        break;
                    case "family":
                        XmlAttributeCollection AttributesOfFontElementFamily = _Node.Attributes;
                        _Attr = AttributesOfFontElementFamily["val"];
                        if (_Attr == null)
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"family\" element of font.");
                        }
                        if (!Byte.TryParse(_Attr.InnerText, out this._Family))
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"family\" element. val = " + AttributesOfFontElementFamily["val"].InnerText + ".");
                        }
                        break;
                    case "i":
                        this._Attributes |= 2;
                        break;
                    // Both element names feed _Name, so the same parser reads a font element's
                    // name and a run's rFont.
                    case "rFont":
                    case "name":
                        XmlAttributeCollection AttributesOfFontElementName = _Node.Attributes;
                        _Attr = AttributesOfFontElementName["val"];
                        if (_Attr == null)
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"name\" element of font.");
                        }
                        this._Name = _Attr.InnerText;
                        break;
                    case "outline":
                        break;
                    case "scheme":
                        break;
                    case "shadow":
                        break;
                    case "strike":
                        this._Attributes |= 8;
                        break;
                    case "sz":
                        // Uses en-US separators whatever the current culture, with
                        // NumberStyles.Any. So "10.5" is ten and a half, and a thousands separator
                        // is accepted: "1,5" parses as 15.
                        NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
                        NumberStyles numberStyle = NumberStyles.Any;
                        XmlAttributeCollection AttributesOfFontElementSize = _Node.Attributes;
                        _Attr = AttributesOfFontElementSize["val"];
                        if (_Attr == null)
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"sz\" element of font.");
                        }
                        double valueSize;
                        if (!double.TryParse(_Attr.InnerText, numberStyle, nfi, out valueSize))
                        {
                            throw new ExcelDataFormatException("Incorrect value of \"sz\" element. val = " + AttributesOfFontElementSize["val"].InnerText + ".");
                        }
                        // Points become twentieths with truncation: 10.5 gives 210, and 10.47
                        // gives 209.4, stored as 209.
                        this._Height = (short)(valueSize * 20);
                        break;
                    case "u":
                        XmlAttributeCollection AttributesOfFontElementU = _Node.Attributes;
                        _Attr = AttributesOfFontElementU["val"];
                        // A u element without val means a single underline. By contrast, a missing
                        // val on charset, family, name, sz or vertAlign throws.
                        if (_Attr == null)
                        {
                            this._Underline = TypeOfUnderline.Single;
                            break;
                        }
                        switch (_Attr.InnerText)
                        {
                            case "single":
                                {
                                    this._Underline = TypeOfUnderline.Single;
                                    break;
                                }
                            case "double":
                                {
                                    this._Underline = TypeOfUnderline.Double;
                                    break;
                                }
                            case "singleAccounting":
                                {
                                    this._Underline = TypeOfUnderline.SingleAccounting;
                                    break;
                                }
                            case "doubleAccounting":
                                {
                                    this._Underline = TypeOfUnderline.DoubleAccounting;
                                    break;
                                }
                            case "none":
                                {
                                    this._Underline = TypeOfUnderline.None;
                                    break;
                                }
                            default:
                                {
                                    throw new ExcelDataFormatException("Incorrect value of \"u\" element. val = " + _Attr.InnerText + ".");
                                }
                        }
                        break;
                    case "vertAlign":
                        XmlAttributeCollection AttributesOfFontElementVertAlign = _Node.Attributes;
                        _Attr = AttributesOfFontElementVertAlign["val"];
                        if (_Attr == null)
                        {
                            throw new ExcelDataFormatException("Not found \"val\" attribute of \"vertAligin\" element of font.");
                        }
                        // baseline maps to no script; any value other than the three listed
                        // throws.
                        switch (_Attr.InnerText)
                        {
                            case "baseline":
                                {
                                    this._Script = TypeOfScript.None;
                                    break;
                                }
                            case "subscript":
                                {
                                    this._Script = TypeOfScript.Subscript;
                                    break;
                                }
                            case "superscript":
                                {
                                    this._Script = TypeOfScript.Superscript;
                                    break;
                                }
                            default:
                                {
                                    throw new ExcelDataFormatException("Incorrect value of \"vertAligin\" element. val = " + _Attr.InnerText + ".");
                                }
                        }
                        break;
                    default:
                        throw new ExcelDataFormatException("Unknown child elements of font. Name of unknown child elements - " + _Node.Name + ".");
                }
            }
        }

        /// <summary>
        /// Copies every field, including the three that == ignores. Color is a struct and strings
        /// are immutable, so later field changes on either font do not reach the other.
        /// </summary>
        public ExcelCellFont(ExcelCellFont Prototype)
        {
            this._Height = Prototype._Height;
            this._Attributes = Prototype._Attributes;
            this._Color = Prototype._Color;
            this._Script = Prototype._Script;
            this._BoldStyle = Prototype._BoldStyle;
            this._Underline = Prototype._Underline;
            this._Family = Prototype._Family;
            this._CharSet = Prototype._CharSet;
            this._Reserved = Prototype._Reserved;
            this._Name = Prototype._Name;
        }

        /// <summary>
        /// Size goes through the Size setter, so 12 becomes a _Height of 240. Sizes above 1638 no
        /// longer fit an Int16 after the multiply and wrap. Family, charset and reserved get the
        /// same values as the parameterless constructor.
        /// </summary>
        public ExcelCellFont
            (
            string Name,
            int Size,
            Color FontColor
            )
        {
            this.Size = (short)Size;
            this._Attributes = 0;
            this._Script = TypeOfScript.None;
            this._Color = FontColor;
            this._BoldStyle = 400;
            this._Underline = TypeOfUnderline.None;
            this._Family = 0;
            this._CharSet = 204;
            this._Reserved = 11;
            this._Name = Name;
        }


        /// <summary>
        /// Sets values through the public setters, except the script, which is assigned directly.
        /// _Attributes starts at zero, so only the flags passed as true set bits. Family, charset
        /// and reserved stay at zero here, unlike the three-argument constructor.
        /// </summary>
        public ExcelCellFont
            (
            string Name,
            int Size,
            Color FontColor,
            bool Bold,
            bool Italic,
            bool Strikeout,
            TypeOfScript Script,
            TypeOfUnderline Underline
            )
        {
            this._Name = Name;
            this.Size = (short)Size;
            this._Color = FontColor;
            this.Bold = Bold;
            this.Italic = Italic;
            this.Strikeout = Strikeout;

            this._Script = Script;
            this.Subscript = this.Subscript;
            this.Underline = Underline;
         }

        public Int16 Size
        {
            get
            {
                // Integer division drops fractions: a height of 230 (11.5 pt) reads as 11.
                return (Int16)(this._Height / 20);
            }
            set
            {
                // Stores whole points only, so a half-point height read from XML is lost once a
                // caller writes Size back.
                this._Height = (Int16)(value * 20);
            }
        }

        public Color Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                this._Color = value;
            }
        }

        public bool Bold
        {
            get
            {
                if (this._BoldStyle == 700)
                    return true;
                else
                    return false;
            }
            set
            {
                // Writes only the weights 700 and 400, replacing any other weight that came from a
                // record.
                if (value == true)
                    this._BoldStyle = 700;
                else
                    this._BoldStyle = 400;
            }
        }

        public bool Italic
        {
            get
            {
                // Tests bit 2 alone, so other bits do not affect the result.
                if (((this._Attributes & 2) >> 1) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Clearing keeps only bit 8. With _Attributes at 10 (italic and strikeout),
                // setting false leaves 8, and any bit other than 2 and 8 is dropped as well.
                if (value == true)
                    this._Attributes |= 2;
                else
                    this._Attributes &= 8;
            }
        }

        public bool Strikeout
        {
            get
            {
                if (((this._Attributes & 8) >> 3) == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Clearing keeps only bit 2, mirroring Italic, so 10 becomes 2.
                if (value == true)
                    this._Attributes |= 8;

                else
                    this._Attributes &= 2;
            }
        }

        /// <summary>
        /// Read-only to callers; the name is fixed by a constructor or by code that writes _Name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
        }


        public bool Superscript
        {
            get
            {
                if (this._Script == TypeOfScript.Superscript)
                    return true;
                else
                    return false;
            }
            set
            {
                // Clearing sets None only when the font is not subscript, so turning superscript
                // off never removes a subscript.
                if (value == true)
                    this._Script = TypeOfScript.Superscript;
                if ((value == false) && (Subscript == false))
                    this._Script = TypeOfScript.None;
            }
        }

        public bool Subscript
        {
            get
            {
                if (this._Script == TypeOfScript.Subscript)
                    return true;
                else
                    return false;
            }
            set
            {
                // Mirror of Superscript: clearing leaves a superscript in place.
                if (value == true)
                    this._Script = TypeOfScript.Subscript;
                if ((value == false) && (Superscript == false))
                    this._Script = TypeOfScript.None;
            }
        }

        public TypeOfUnderline Underline
        {
            get
            {
                return this._Underline;
            }
            set
            {
                this._Underline = value;
            }
        }

        /// <summary>
        /// Builds a record in memory: the type code 49, then a length of 16 plus two bytes per name
        /// character (Calibri gives 30), then the body from FontRecord. The stream is rewound so
        /// the caller reads from the start. A null name throws at Name.Length.
        /// </summary>
        internal MemoryStream GetStream()
        {
            MemoryStream OutputStream = new MemoryStream();
            BinaryWriter storage = new BinaryWriter(OutputStream, Encoding.Unicode);
            storage.Write((Int16)49);
            storage.Write((Int16)(16 + this.Name.Length * 2));
            new FontRecord(this).GetStream().WriteTo(OutputStream);

            OutputStream.Seek(0, SeekOrigin.Begin);
            return OutputStream;
        }

        /// <summary>
        /// Writes the same header as GetStream through NotCryptedWrite, then lets FontRecord write
        /// the body to the same writer. The length comes from Name alone, not from the bytes
        /// FontRecord writes.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((Int16)49);
            writer.NotCryptedWrite((Int16)(16 + this.Name.Length * 2));
            new FontRecord(this).WriteTo(writer);
        }

        /// <summary>
        /// Emits children in a fixed order: b, i, u, vertAlign, strike, sz, color, name, then
        /// family and charset. Size is in whole points, and family 2 and charset 204 are constants,
        /// not taken from _Family and _CharSet.
        /// </summary>
        internal string CreateTagFont()
        {
            StringBuilder _Builder = new StringBuilder();
            _Builder.Append("<font>");
            if (this.Bold)
                _Builder.Append("<b />");
            if (this.Italic)
                _Builder.Append("<i />");
            // A None underline writes nothing. Each other value maps to the val name the XML
            // constructor accepts, so the element reads back to the same underline.
            if (this.Underline != TypeOfUnderline.None)
                switch (this._Underline)
                {
                    case TypeOfUnderline.Double:
                        _Builder.Append("<u val=\"double\" />");
                        break;
                    case TypeOfUnderline.DoubleAccounting:
                        _Builder.Append("<u val=\"doubleAccounting\" />");
                        break;
                    case TypeOfUnderline.Single:
                        _Builder.Append("<u val=\"single\" />");
                        break;
                    case TypeOfUnderline.SingleAccounting:
                        _Builder.Append("<u val=\"singleAccounting\" />");
                        break;
                }
            if (this._Script != TypeOfScript.None)
                switch (this._Script)
                {
                    case TypeOfScript.Subscript:
                        _Builder.Append("<vertAlign val=\"subscript\" /> ");
                        break;
                    case TypeOfScript.Superscript:
                        _Builder.Append("<vertAlign val=\"superscript\" /> ");
                        break;
                }
            if (this.Strikeout)
                _Builder.Append("<strike />");
            _Builder.Append("<sz val=\"" + this.Size.ToString() + "\" />");
            // Writes ARGB in hex with no padding: opaque black gives FF000000, while a color with
            // zero alpha gives fewer digits, and the default color gives 0.
            _Builder.Append("<color rgb=\"" + this._Color.ToArgb().ToString("X") + "\" />");
            _Builder.Append("<name val=\"" + this._Name + "\" />");
            _Builder.Append("<family val=\"2\" /><charset val=\"204\" /></font>");
            return _Builder.ToString();
        }

        /// <summary>
        /// Same content as CreateTagFont but without the font wrapper, for a rich-text run. rFont
        /// replaces name, the constants family 1 and charset 1 replace 2 and 204, and vertAlign has
        /// no trailing space.
        /// </summary>
        internal string CreateTagRichFont()
        {
            StringBuilder _Builder = new StringBuilder();
            if (this.Bold)
                _Builder.Append("<b />");
            if (this.Italic)
                _Builder.Append("<i />");
            if (this.Underline != TypeOfUnderline.None)
                switch (this._Underline)
                {
                    case TypeOfUnderline.Double:
                        _Builder.Append("<u val=\"double\" />");
                        break;
                    case TypeOfUnderline.DoubleAccounting:
                        _Builder.Append("<u val=\"doubleAccounting\" />");
                        break;
                    case TypeOfUnderline.Single:
                        _Builder.Append("<u val=\"single\" />");
                        break;
                    case TypeOfUnderline.SingleAccounting:
                        _Builder.Append("<u val=\"singleAccounting\" />");
                        break;
                }
            if (this._Script != TypeOfScript.None)
                switch (this._Script)
                {
                    case TypeOfScript.Subscript:
                        _Builder.Append("<vertAlign val=\"subscript\" />");
                        break;
                    case TypeOfScript.Superscript:
                        _Builder.Append("<vertAlign val=\"superscript\" />");
                        break;
                }
            if (this.Strikeout)
                _Builder.Append("<strike />");
            _Builder.Append("<sz val=\"" + this.Size.ToString() + "\" />");
            _Builder.Append("<color rgb=\"" + this._Color.ToArgb().ToString("X") + "\" />");
            _Builder.Append("<rFont val=\"" + this._Name + "\" />");
            _Builder.Append("<family val=\"1\" /><charset val=\"1\" />");
            return _Builder.ToString();
        }

        /// <summary>
        /// Compares height, attribute bits, weight, color, name, script and underline, ignoring
        /// family, charset and reserved. Color uses System.Drawing's own equality, which also
        /// weighs the color's name, so Color.Red and Color.FromArgb of the same value are unequal.
        /// </summary>
        public static bool operator ==(ExcelCellFont lhs, ExcelCellFont rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return false;
            if (!(lhs._Attributes == rhs._Attributes))
                return false;
            if (!(lhs._BoldStyle == rhs._BoldStyle))
                return false;
            if (lhs._Color != rhs._Color)
                return false;
            if (!(lhs._Height == rhs._Height))
                return false;
            if (lhs._Name != rhs._Name)
                return false;
            if (!(lhs._Script == rhs._Script))
                return false;
            if (!(lhs._Underline == rhs._Underline))
                return false;
            return true;
        }

        public static bool operator !=(ExcelCellFont lhs, ExcelCellFont rhs)
        {
            // Defined as the negation of ==, so null handling matches it.
            if (!(lhs == rhs))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Any other type fails the cast and returns false. A null argument casts, then compares
        /// unequal to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExcelCellFont xFont;
            try
            {
                xFont = (ExcelCellFont)obj;
            }
            catch (Exception)
            {
                return false;
            }

            return (this == xFont);
        }

        public override int GetHashCode()
        {
            // Built only from fields that == compares, so equal fonts hash alike.
            return _Height ^ (_BoldStyle << 16) ^ _Color.ToArgb() ^ (_Name == null ? 0 : _Name.GetHashCode());
        }
    }
}
