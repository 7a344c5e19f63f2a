/*
 * Builds default style elements for a SpreadsheetML styles part: a fill pattern of type none, a
 * font and a border. Each static method creates its elements in the SpreadsheetML main namespace
 * through the given document and returns them unattached, so the caller decides where they go.
 */
using System.Xml;


namespace Docs.Excel 
{    
    /// <summary>
    /// Класс создает стандартные теги, такие как рамка, шрифт или заливка
    /// </summary>
    internal class XmlStandartTag
    {
        public static XmlElement XmlStandartParentFill(XmlDocument ParentDocument)
        {
            // Returns the bare patternFill element, not wrapped in a fill element.
            XmlElement Element = ParentDocument.CreateElement("patternFill", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Element.SetAttribute("patternType", "none");
            // Each call creates a new, separate element that stays outside the tree until the
            // caller appends it.
            return Element;                
        }

        public static XmlElement XmlStandartFont(XmlDocument ParentDocument)
        {
            // Each child carries its value in a val attribute, except color, which uses rgb in the
            // same upper-case ARGB hex form that XmlFill writes.
            XmlElement fontOut = ParentDocument.CreateElement("font", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            XmlElement SizeFont = ParentDocument.CreateElement("sz", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            SizeFont.SetAttribute("val", "11");
            fontOut.AppendChild(SizeFont);
            XmlElement Color = ParentDocument.CreateElement("color", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            Color.SetAttribute("rgb", "FF000000");
            fontOut.AppendChild(Color);
            XmlElement FontName = ParentDocument.CreateElement("name", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            FontName.SetAttribute("val", "Calibri");
            fontOut.AppendChild(FontName);
            XmlElement FontFamily = ParentDocument.CreateElement("family", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            FontFamily.SetAttribute("val", "2");
            fontOut.AppendChild(FontFamily);
            XmlElement FontCharset = ParentDocument.CreateElement("charset", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            FontCharset.SetAttribute("val", "204");
            fontOut.AppendChild(FontCharset);
            return fontOut;
        }

        public static XmlElement XmlStandartBorder(XmlDocument ParentDocument)
        {
            // Each side element is created empty, with no style attribute or colour child.
            XmlElement border = ParentDocument.CreateElement("border", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            XmlElement l = ParentDocument.CreateElement("left", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            border.AppendChild(l);
            XmlElement r = ParentDocument.CreateElement("right", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            border.AppendChild(r);
            XmlElement t = ParentDocument.CreateElement("top", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            border.AppendChild(t);
            XmlElement b = ParentDocument.CreateElement("bottom", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            border.AppendChild(b);
            XmlElement d = ParentDocument.CreateElement("diagonal", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            border.AppendChild(d);
            return border;
        }


    }
}
