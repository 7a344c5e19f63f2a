using System;
using System.Xml;
using System.Drawing;
using System.Globalization;

namespace Docs.Excel
{
	/// <summary>
	/// Reads the colour of a "color", "fgColor" or "bgColor" element of the styles part.
	/// </summary>
	internal class XmlColor
	{
		/// <summary>
		/// An rgb attribute is the ARGB value in hexadecimal, indexed a key of the palette, theme a
		/// colour of the theme that tint lightens (above 0) or darkens (below 0). An element with
		/// auto or none of them gives the automatic colour (0x40).
		/// </summary>
		internal static Color GetColor(XmlNode ColorNode)
		{
			Color result = ColorPalette.GetColor(ExcelColor.Automatic);
			double tint = 0;
			foreach (XmlAttribute attr in ColorNode.Attributes)
			{
				switch (attr.Name)
				{
					case "rgb":
						result = Color.FromArgb(Convert.ToInt32(attr.Value, 16));
						break;
					case "indexed":
						result = ColorPalette.GetColorFromIndex(Convert.ToInt16(attr.Value));
						break;
					case "theme":
						result = ColorPalette.GetThemeColor(Convert.ToInt16(attr.Value));
						break;
					case "tint":
						tint = double.Parse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
						break;
				}
			}
			if (tint != 0)
				result = ColorPalette.TintCorrection(result, tint);
			return result;
		}
	}
}
