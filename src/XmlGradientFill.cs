/*
 * Reads a gradientFill element into a fill type number and two colours. The constructor parses the
 * element's attributes and takes the colours from its stop children. It then turns either the
 * angle plus whether a 0.5 stop exists, or the four path insets, into one TypeOfFillPattern value.
 * An unknown attribute, child, angle, inset set or gradient type throws ExcelDataFormatException.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Docs.Excel
{
    internal class XmlGradientFill
    {
        /// <summary>
        /// All three fields keep their defaults, 0 and Color.Empty, when the fill element has no
        /// children.
        /// </summary>
        public readonly byte FillType;
        public readonly Color BackgroundColor;
        public readonly Color ForegroundColor;
        
        public XmlGradientFill(XmlNode Fills)
        {
            // The fixed en-US culture makes the decimal separator a period whatever the machine
            // culture is, so "0.5" parses as 0.5 everywhere.
            CultureInfo ci = new CultureInfo("en-US", false); // this is the culture info you want to use
            NumberStyles style = NumberStyles.Any;

            // These are the values used for absent attributes: degree 0, type linear, and all
            // insets 0.
            int Degree=0;
            string Type="linear";
            float Bottom=0, Left=0, Right=0, Top=0;
            bool Position05=false;

            // Fills is the enclosing fill element, and its first child is taken as the
            // gradientFill node.
            XmlNode GradientFillNode=Fills.FirstChild;
            if (Fills.HasChildNodes)
            {
                foreach (XmlAttribute Att in GradientFillNode.Attributes)
                {
                    switch (Att.Name)
			        {
                        case "bottom":
                            if (!float.TryParse(Att.Value, style, ci, out Bottom))
                                throw new ExcelDataFormatException("Incorrect value of bottom - attribute of \"gradientFill\" - tag. Value of bottom - attribute = " + Att.Value + ".");                            
                            break;
                        case "degree":
                            if (!int.TryParse(Att.Value, style, ci, out Degree))
                                throw new ExcelDataFormatException("Incorrect value of degree - attribute of \"gradientFill\" - tag. Value of degree - attribute = " + Att.Value + ".");                            
                            break;
                        case "left":
                            if (!float.TryParse(Att.Value, style, ci, out Left))
                                throw new ExcelDataFormatException("Incorrect value of left - attribute of \"gradientFill\" - tag. Value of left - attribute = " + Att.Value + ".");                            
                            break;
                        case "right":
                            if (!float.TryParse(Att.Value, style, ci, out Right))
                                throw new ExcelDataFormatException("Incorrect value of right - attribute of \"gradientFill\" - tag. Value of right - attribute = " + Att.Value + ".");                            
                            break;
                        case "top":
                            if (!float.TryParse(Att.Value, style, ci, out Top))
                                throw new ExcelDataFormatException("Incorrect value of top - attribute of \"gradientFill\" - tag. Value of top - attribute = " + Att.Value + ".");
                            break;   
                        case "type":
                            Type = Att.Value;
                            break;
                        default:
                            throw new ExcelDataFormatException("Unknown name of attribute of \"gradientFill\" - tag. Name of attribute - " + Att.Name + ".");
                    }
                }

                foreach (XmlNode Child in GradientFillNode.ChildNodes)
                {
                    if(Child.Name!="stop")
                        throw new ExcelDataFormatException("Unknown name of attribute of \"stop\" - tag. Name of attribute - " + Child.Name + ".");
                    // The first attribute of each stop is taken as its position and compared as
                    // exact text. Only "0", "0.5" and "1" are recognised, and any other text
                    // leaves the colours unchanged.
                    XmlAttribute Att=Child.Attributes[0];
                    if (Att.Value == "0")
                        BackgroundColor = XmlColor.GetColor(Child.FirstChild);
                    // A 0.5 stop sets the foreground and ends the loop, so a stop at 1 after it is
                    // never read, while the background comes from the stop at 0 before it.
                    if (Att.Value == "0.5")
                    {
                        Position05 = true;
                        ForegroundColor = XmlColor.GetColor(Child.FirstChild);
                        break;
                    }
                    if (Att.Value == "1")
                          ForegroundColor = XmlColor.GetColor(Child.FirstChild);
                }
                // Example: degree 90 with stops at 0 and 1 gives GradientHorizontal, and type path
                // with all insets 0.5 gives GradientFromCenter. Any other type text throws.
                if (Type == "linear")
                {
                    FillType = (byte)GetLinearGradientFill(Degree, Position05);
                }
                else
                    if (Type == "path")
                    {
                        FillType = (byte)GetPathGradientFill(Top, Right, Bottom, Left);
                    }
                    else
                        throw new ExcelDataFormatException("Incorrect type of gradient fill. Type of gradient fille = " + Type + ".");
            }  
        }

        /// <summary>
        /// Creates an element in the SpreadsheetML main namespace with no attributes or stops.
        /// CreateElement leaves it unattached, so the caller inserts it into the document.
        /// </summary>
        public XmlElement CreateGradientFillTag(XmlDocument ParentDocument)
        {
            XmlElement GradientFill = ParentDocument.CreateElement("gradientFill", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            
            return GradientFill;
        }

        /// <summary>
        /// Accepts only the eight multiples of 45 degrees, and any other angle, such as 30, throws.
        /// With a 0.5 stop, opposite angles give the same centre type: 45 and 225 both give
        /// GradientDiagonalUpCenter.
        /// </summary>
        private TypeOfFillPattern GetLinearGradientFill(int Degree,bool Position05)
        {
            switch (Degree)
            {
                case 0:
                    if (Position05)
                        return TypeOfFillPattern.GradientVarticalCenter;
                    else
                        return TypeOfFillPattern.GradientVertical;
                case 90:                    
                    if (Position05)
                        return TypeOfFillPattern.GradientHorizontalCenter;
                    else
                        return TypeOfFillPattern.GradientHorizontal;
                case 180:
                    if (Position05)
                        return TypeOfFillPattern.GradientVarticalCenter;
                    else
                        return TypeOfFillPattern.GradientVerticalRevers;
                case 270:
                    if (Position05)
                        return TypeOfFillPattern.GradientHorizontalCenter;
                    else
                        return TypeOfFillPattern.GradientHorizontalRevers;
                case 45:
                    if (Position05)
                        return TypeOfFillPattern.GradientDiagonalUpCenter;
                    else
                        return TypeOfFillPattern.GradientDiagonalUp;
                case 135:
                    if (Position05)
                        return TypeOfFillPattern.GradientDiagonalDownCenter;
                    else
                        return TypeOfFillPattern.GradientDiagonalDown;
                case 225:
                    if (Position05)
                        return TypeOfFillPattern.GradientDiagonalUpCenter;
                    else
                        return TypeOfFillPattern.GradientDiagonalUpRevers;
                case 315:
                    if (Position05)
                        return TypeOfFillPattern.GradientDiagonalDownCenter;
                    else
                        return TypeOfFillPattern.GradientDiagonalDownRevers;                  
                default:
                    throw new ExcelDataFormatException("Incorrect value of degree of liner gradient fill. Degree = " + Degree + ".");                    
            }
        }

        /// <summary>
        /// Matches the insets exactly against five combinations. Exact float comparison holds for
        /// 0, 1 and 0.5 parsed from text, since floats store those values exactly. Example: left=1
        /// and right=1 with top and bottom absent give GradientFromCornerTopRight, which matches
        /// what XmlFill writes for that type.
        /// </summary>
        private TypeOfFillPattern GetPathGradientFill(float Top, float Right, float Bottom, float Left)
        {
            if (Top == 0f && Right == 0f && Bottom == 0f && Left == 0f)            
                return TypeOfFillPattern.GradientFromCornerTopLeft;
            if (Top == 0f && Right == 1f && Bottom == 0f && Left == 1f)
                return TypeOfFillPattern.GradientFromCornerTopRight;
            if (Top == 1f && Right == 0f && Bottom == 1f && Left == 0f)
                return TypeOfFillPattern.GradientFromCornerBottomLeft;
            if (Top == 1f && Right == 1f && Bottom == 1f && Left == 1f)
                return TypeOfFillPattern.GradientFromCornerBottomRigth;
            if (Top == 0.5f && Right == 0.5f && Bottom == 0.5f && Left == 0.5f)
                return TypeOfFillPattern.GradientFromCenter;
            // Any other set, such as all insets 0.25, throws with the four values in the message.
            throw new ExcelDataFormatException("Incorrect value of path gradient fill. Top = " + Top + "; Right = " + Right + "; Bottom = " + Bottom + "; Left = " + Left + ".");                    
        }
    } 
}
