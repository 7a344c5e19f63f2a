/*
 * Reads a patternFill element into a fill type number and two colours, starting from None with the
 * window background and active-border foreground. The pattern type text is mapped through
 * SetFillPattern. Any fgColor or bgColor child replaces its default through XmlColor.GetColor. Any
 * other child, or unknown pattern text, throws ExcelDataFormatException.
 */
using System.Xml;
using System.Drawing;
using PatternFill = Docs.Excel.TypeOfFillPattern;

namespace Docs.Excel
{
    internal struct XmlPatternFill
    {
        public readonly byte FillType;
        public readonly Color BackgroundColor;
        public readonly Color ForegroundColor;
        public XmlPatternFill(XmlNode Fills)
        {
            // These defaults are the values XmlFill.IsStandart tests for, so a patternFill with no
            // type and no colours reads as a standard fill.
            FillType = (byte)PatternFill.None;
            ForegroundColor = ColorPalette.KnownColor_ActiveBorder;
            BackgroundColor = ColorPalette.KnownColor_Window;
            // Fills is the enclosing fill element passed in by XmlFill, and the pattern node is
            // its first child.
            XmlNode PatternFillNode = Fills.FirstChild;

            if (Fills.HasChildNodes)
            {
                // The first attribute is taken as patternType, whatever its name. patternType is
                // optional, so with no attribute the fill stays None.
                if (PatternFillNode.Attributes.Count > 0)
                    FillType = SetFillPattern(PatternFillNode.Attributes[0]);
                XmlNodeList FillPatternNodes = PatternFillNode.ChildNodes;
                // Children are applied in document order, so a second fgColor overrides the first.
                foreach (XmlNode NodeFillPattern in FillPatternNodes)
                {
                    switch (NodeFillPattern.Name)
                    {
                        case "fgColor":
                            ForegroundColor = XmlColor.GetColor(NodeFillPattern);
                            break;
                        case "bgColor":
                            BackgroundColor = XmlColor.GetColor(NodeFillPattern);
                            break;
                        default:
                            throw new ExcelDataFormatException("Unknown child elements of fills. Name of unknown child elements - " + NodeFillPattern.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the patternType text to its TypeOfFillPattern value, case-sensitively, as the
        /// inverse of XmlFill.GetPatternFill. Example: "gray125" gives Gray125, while "Gray125"
        /// throws.
        /// </summary>
        private byte SetFillPattern(XmlAttribute AttributePatternFill)
        {
            switch (AttributePatternFill.Value)
            {
                case "darkDown":
                    return (byte)PatternFill.DarkDown;
                case "darkGray":
                    return (byte)PatternFill.DarkGray;
                case "darkGrid":
                    return (byte)PatternFill.DarkGrid ;
                case "darkHorizontal":
                    return (byte)PatternFill.DarkHorizontal;
                case "darkTrellis":
                    return (byte)PatternFill.DarkTrellis;
                case "darkUp":
                    return (byte)PatternFill.DarkUp;
                case "darkVertical":
                    return (byte)PatternFill.DarkVertical;
                case "gray0625":
                    return (byte)PatternFill.Gray0625;
                case "gray125":
                    return (byte)PatternFill.Gray125;
                case "lightDown":
                    return (byte)PatternFill.LightDown;
                case "lightGray":
                    return (byte)PatternFill.LightGray;
                case "lightGrid":
                    return (byte)PatternFill.LightGrid;
                case "lightTrellis":
                    return (byte)PatternFill.LightTrellis;
                case "lightHorizontal":
                    return (byte)PatternFill.LightHorizontal;
                case "lightUp":
                    return (byte)PatternFill.LightUp;
                case "lightVertical":
                    return (byte)PatternFill.LightVertical;
                case "mediumGray":
                    return (byte)PatternFill.MediumGray;
                case "none":
                    return (byte)PatternFill.None;
                case "solid":
                    return (byte)PatternFill.Solid;
                default:
                    throw new ExcelDataFormatException("Unknown value of \"patternFill\" attribute. Value = " + AttributePatternFill.Value + ".");                    
            }            
        }
    }
}
