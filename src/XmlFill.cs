/*
 * Holds one cell fill as a type number plus two colours and turns it into SpreadsheetML fill
 * markup. A fill can come from a parsed fill element, which is handed to XmlPatternFill or
 * XmlGradientFill according to the name of its first child. It can also come from an XF record or
 * from explicit values. In those two cases a None fill with a non-window background and an
 * automatic foreground becomes Solid with its colours swapped. CreateFillTag chooses patternFill
 * or gradientFill markup by the range of the type, and equality compares the type and both
 * colours, which XmlFillCollection uses to share equal fills.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;
using PatternFill = Docs.Excel.TypeOfFillPattern;

namespace Docs.Excel
{
    internal class XmlFill
    {
        /// <summary>
        /// A TypeOfFillPattern value kept as a byte: 0 to 18 are written as pattern fills, 19 to 35
        /// as gradient fills, and anything else makes CreateFillTag throw.
        /// </summary>
        private byte _FillType;
        private Color _BackgroundColor;
        private Color _ForegroundColor;
        
        /// <summary>
        /// Конструктор заливки из Xml
        /// </summary>
        /// <param name="XmlFillTag">Тег в Xml файле, описывающий функцию заливки</param>
        public XmlFill(XmlNode XmlFillTag)
        {
            // Only the first child is examined. When it is neither patternFill nor gradientFill,
            // the fields keep their defaults: type 0 and Color.Empty for both colours.
            if(XmlFillTag.FirstChild.Name=="patternFill")
            {
                // The fill element itself is passed on, because XmlPatternFill and XmlGradientFill
                // read its first child themselves.
                XmlPatternFill PatternFill=new XmlPatternFill(XmlFillTag);
                _FillType = PatternFill.FillType;
                _BackgroundColor = PatternFill.BackgroundColor;
                _ForegroundColor = PatternFill.ForegroundColor;
            }
            else
                if(XmlFillTag.FirstChild.Name=="gradientFill")
                {
                    XmlGradientFill GradientFill=new XmlGradientFill(XmlFillTag);
                    _FillType = GradientFill.FillType;
                    _BackgroundColor = GradientFill.BackgroundColor;
                    _ForegroundColor = GradientFill.ForegroundColor;
                }
        }

        public XmlFill(XF Xf)
        {
            Color BackGroundColor,PatternForeColor;
            byte FillType;
            // The single & operators evaluate all three comparisons. Example: pattern None,
            // background red (not the window background) and foreground automatic gives Solid with
            // ForegroundColor red and BackgroundColor the automatic colour, so red is later
            // written as fgColor.
            if (Xf.PatternFill == (byte)PatternFill.None & Xf.BackGroundColor!=ColorPalette.GetColor(ExcelColor.WindowBackground) & Xf.PatternForeColor==ColorPalette.GetColor(ExcelColor.Automatic))
            {
                FillType = (byte)PatternFill.Solid;
                BackGroundColor=Xf.PatternForeColor;
                PatternForeColor=Xf.BackGroundColor;
            }
            else
            {
                FillType = Xf.PatternFill;
                BackGroundColor=Xf.BackGroundColor;
                PatternForeColor=Xf.PatternForeColor;
            }
            this.FillType = FillType;
            this.BackgroundColor = BackGroundColor;
            this.ForegroundColor = PatternForeColor;
        }

        /// <summary>
        /// Applies the same None-to-Solid rule as the XF constructor, for callers that hold the
        /// three values directly. XmlFillCollection uses it for its two reserved entries.
        /// </summary>
        public XmlFill(byte FillType, Color BackgroundColor, Color ForegroundColor)
        {
            Color BGColor, FGColor;
            byte FilType;
            // Example: FillType None, a blue background that is not the window background, and the
            // automatic foreground give Solid with ForegroundColor blue.
            if (FillType == (byte)PatternFill.None & BackgroundColor != ColorPalette.GetColor(ExcelColor.WindowBackground) & ForegroundColor == ColorPalette.GetColor(ExcelColor.Automatic))
            {
                FilType = (byte)PatternFill.Solid;
                BGColor = ForegroundColor;
                FGColor = BackgroundColor;
            }
            else
            {
                FilType = FillType;
                BGColor = BackgroundColor;
                FGColor = ForegroundColor;
            }
            this.FillType = FilType;
            this.BackgroundColor = BGColor;
            this.ForegroundColor = FGColor;
        }


        /// <summary>
        /// Цвет заливки
        /// </summary>
        public Color BackgroundColor
        {
            // Written as bgColor in a pattern fill. In a gradient it is the colour of the stop at
            // position 0, and also of the stop at 1 in the centre cases.
            get { return _BackgroundColor; }
            set { _BackgroundColor = value; }
        }
        /// <summary>
        /// Цвет фона под заливкой
        /// </summary>
        public Color ForegroundColor
        {
            // Written as fgColor in a pattern fill. In a gradient it is the colour of the stop at
            // position 1, or at 0.5 in the centre cases.
            get { return _ForegroundColor; }
            set { _ForegroundColor = value; }
        }
        /// <summary>
        /// Тип встроенной заливки из стандартных 35 видов
        /// </summary>
        public byte FillType
        {
            // The setter stores any byte unchecked, so an out-of-range type only raises
            // ExcelDataFormatException when CreateFillTag runs.
            get { return _FillType; }
            set { _FillType = value; }
        }

        /// <summary>
        /// Помещал ли set в WorkBook по умолчанию
        /// </summary>
        public bool IsStandart
        {
            get
            {
                // True only for a None fill whose colours are KnownColor_Window and
                // KnownColor_ActiveBorder. Those are the values XmlPatternFill starts from and the
                // ones XmlFillCollection reserves at index 0, which is where it maps such fills
                // instead of storing them again.
                if (FillType == (byte)PatternFill.None && BackgroundColor == ColorPalette.KnownColor_Window && ForegroundColor == ColorPalette.KnownColor_ActiveBorder)
                    return true;
                else
                    return false;            
            }
        }

        public string CreateFillTag()
        {
            // Example: a FillType of 20 goes to CreateGradientFillTag, and a FillType of 36 throws
            // with the value in the message.
            if (FillType >= 0 && FillType <= 18)
                return CreatePatternFillTag();
            else
                if (FillType >= 19 && FillType <= 35)
                    return CreateGradientFillTag();
                else
                    throw new ExcelDataFormatException("Incorrect Id of fill pattern. Id = " + FillType + ".");
            
        }

        private string CreatePatternFillTag()
        {
            StringBuilder FillTag=new StringBuilder();
            bool NotOnlyPatternFillPattern=false;
            // A colour equal to its default is left out, and when both colours are defaults the
            // element closes itself. Example: None with default colours gives <fill><patternFill
            // patternType="none" /></fill>, while Solid with an opaque red foreground adds
            // <fgColor rgb="FFFF0000" /> before </patternFill></fill>.
            FillTag.Append("<fill><patternFill patternType=\"" + GetPatternFill() + "\" ");

            if (ForegroundColor != ColorPalette.KnownColor_ActiveBorder || BackgroundColor != ColorPalette.KnownColor_Window)
            {
                FillTag.Append(">");
                // Colours are written as the ARGB integer in upper-case hex, so opaque red, ARGB
                // 0xFFFF0000, becomes FFFF0000.
                if (ForegroundColor != ColorPalette.KnownColor_ActiveBorder) FillTag.Append("<fgColor rgb=\"" + ForegroundColor.ToArgb().ToString("X") + "\" />");
                if (BackgroundColor != ColorPalette.KnownColor_Window) FillTag.Append("<bgColor rgb=\"" + BackgroundColor.ToArgb().ToString("X") + "\" />");                
                NotOnlyPatternFillPattern = true;
            }
            
            // The flag records whether the start tag was closed with > and colour children were
            // written, which decides between a closing tag and a self-closing one.
            if (NotOnlyPatternFillPattern==true)
                FillTag.Append("</patternFill></fill>");   
            else
                FillTag.Append("/></fill>");            
            
            return FillTag.ToString();
        }

        private string CreateGradientFillTag()
        {
            // Stop colours come from GetBackgroundColor and GetForegroundColor in the same hex
            // form as the pattern colours.
            StringBuilder FillTag = new StringBuilder();            
            FillTag.Append("<fill><gradientFill ");
            // Each linear case pairs with its Revers case at the opposite angle. The Center cases
            // put the foreground in a middle stop at 0.5, with the background at both ends. The
            // FromCorner and FromCenter cases are path gradients, and their insets are the five
            // combinations XmlGradientFill.GetPathGradientFill accepts.
            switch (FillType)
            { 
                case (byte)PatternFill.GradientHorizontal:
                    FillTag.Append("degree=\"90\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor()+"\" /></stop>");
                    break;
                // Centre gradients are written only at 90, 0, 45 and 135 degrees.
                // GetLinearGradientFill maps both opposite angles to one centre type, so a centre
                // gradient read at 270 is written back at 90.
                case (byte)PatternFill.GradientHorizontalCenter:
                    FillTag.Append("degree=\"90\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"0.5\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientHorizontalRevers:
                    FillTag.Append("degree=\"270\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientVertical:
                    FillTag.Append("degree=\"0\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientVarticalCenter:
                    FillTag.Append("degree=\"0\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"0.5\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientVerticalRevers:
                    FillTag.Append("degree=\"180\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientDiagonalUp:
                    FillTag.Append("degree=\"45\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientDiagonalUpCenter:
                    FillTag.Append("degree=\"45\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"0.5\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientDiagonalUpRevers:
                    FillTag.Append("degree=\"225\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientDiagonalDown:
                    FillTag.Append("degree=\"135\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");                        
                    break;
                case (byte)PatternFill.GradientDiagonalDownCenter:
                    FillTag.Append("degree=\"135\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"0.5\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientDiagonalDownRevers:
                    FillTag.Append("degree=\"315\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                // No inset attributes are written here. GetPathGradientFill reads all-zero insets,
                // which are also the values when the attributes are absent, as this type.
                case (byte)PatternFill.GradientFromCornerTopLeft:
                    FillTag.Append("type=\"path\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientFromCornerTopRight:
                    FillTag.Append("type=\"path\" left=\"1\" right=\"1\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientFromCornerBottomLeft:
                    FillTag.Append("type=\"path\" top=\"1\" bottom=\"1\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientFromCornerBottomRigth:
                    FillTag.Append("type=\"path\" left=\"1\" right=\"1\" top=\"1\" bottom=\"1\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                case (byte)PatternFill.GradientFromCenter:
                    FillTag.Append("type=\"path\" left=\"0.5\" right=\"0.5\" top=\"0.5\" bottom=\"0.5\"><stop position=\"0\"><color rgb=\"" + GetBackgroundColor() + "\" /></stop>" +
                        "<stop position=\"1\"><color rgb=\"" + GetForegroundColor() + "\" /></stop>");
                    break;
                // Throws for any value in the gradient range that has no case above.
                default:
                    throw new ExcelDataFormatException("Unknown value of \"FillType\". Value = " + FillType + ".");
            }
            // Every case leaves the gradientFill start tag closed and its stops appended, so one
            // closing pair serves all of them.
            FillTag.Append("</gradientFill></fill>");
            return FillTag.ToString();
        }

        /// <summary>
        /// Maps a pattern type to its patternType text, as the inverse of
        /// XmlPatternFill.SetFillPattern. Gradient values throw, but CreateFillTag sends only 0 to
        /// 18 here.
        /// </summary>
        string GetPatternFill()
        {
            switch (FillType)
            {
                case (byte)PatternFill.DarkDown:
                    return "darkDown";
                case (byte)PatternFill.DarkGray:
                    return "darkGray";
                case (byte)PatternFill.DarkGrid:
                    return "darkGrid";
                case (byte)PatternFill.DarkHorizontal:
                    return "darkHorizontal";
                case (byte)PatternFill.DarkTrellis:
                    return "darkTrellis";
                case (byte)PatternFill.DarkUp:
                    return "darkUp";
                case (byte)PatternFill.DarkVertical:
                    return "darkVertical";
                case (byte)PatternFill.Gray0625:
                    return "gray0625";
                case (byte)PatternFill.Gray125:
                    return "gray125";
                case (byte)PatternFill.LightDown:
                    return "lightDown";
                case (byte)PatternFill.LightGray:
                    return "lightGray";
                case (byte)PatternFill.LightGrid:
                    return "lightGrid";
                case (byte)PatternFill.LightTrellis:
                    return "lightTrellis";
                case (byte)PatternFill.LightHorizontal:
                    return "lightHorizontal";
                case (byte)PatternFill.LightUp:
                    return "lightUp";
                case (byte)PatternFill.LightVertical:
                    return "lightVertical";
                case (byte)PatternFill.MediumGray:
                    return "mediumGray";
                case (byte)PatternFill.None:
                    return "none";
                case (byte)PatternFill.Solid:
                    return "solid";
                default:
                    throw new ExcelDataFormatException("Unknown value of \"FillType\". Value = " + FillType + ".");
            }        
        }

        /// <summary>
        /// Both helpers give the colour as upper-case hex of its ARGB integer, as
        /// CreatePatternFillTag does.
        /// </summary>
        string GetBackgroundColor()
        {            
            return _BackgroundColor.ToArgb().ToString("X");
        }

        string GetForegroundColor()
        {
            return _ForegroundColor.ToArgb().ToString("X");
        }

        /// <summary>
        /// Compares by value across type and both colours. Color's own == also compares
        /// known-colour and name state, so a named colour and the same ARGB built with FromArgb are
        /// not equal here.
        /// </summary>
        public static bool operator ==(XmlFill lhs, XmlFill rhs)
        {
            if (lhs.FillType != rhs.FillType)
                return false;
            if (lhs.BackgroundColor != rhs.BackgroundColor)
                return false;
            if (lhs.ForegroundColor != rhs.ForegroundColor)
                return false;
            return true;
        }

        /// <summary>
        /// Mirrors ==: it returns true as soon as any one of the three values differs.
        /// </summary>
        public static bool operator !=(XmlFill lhs, XmlFill rhs)
        {
            if (lhs.FillType != rhs.FillType ||
                lhs.BackgroundColor != rhs.BackgroundColor ||
                lhs.ForegroundColor != rhs.ForegroundColor)
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            // An object of another type fails the cast, which is caught and gives false.
            // List<XmlFill>.Contains calls this method, which carries the value comparison into
            // XmlFillCollection.
            XmlFill Filling;
            try
            {
                Filling = (XmlFill)obj;
            }
            catch (Exception)
            {
                return false;                
            }
            return this == Filling;
            
        }

        /// <summary>
        /// XORs the type with both ARGB values, shifting the foreground one bit so that swapping
        /// the two colours usually changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the three values that == compares, so equal fills hash alike.
            return _FillType ^ _BackgroundColor.ToArgb() ^ (_ForegroundColor.ToArgb() << 1);
        }
    }
}
