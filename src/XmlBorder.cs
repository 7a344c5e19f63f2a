using System;
using System.Xml;
using System.Text;
using System.Drawing;

namespace Docs.Excel
{
	/// <summary>
	/// One border of the styles part: the line style and colour of each side and of the diagonal.
	/// Line styles are the TypeOfBorderLine codes, Diagonal the TypeOfDiagonal code.
	/// </summary>
	internal class XmlBorder
	{
		public byte LeftLineStyle;
		public Color LeftLineColor;
		public byte RightLineStyle;
		public Color RightLineColor;
		public byte TopLineStyle;
		public Color TopLineColor;
		public byte BottomLineStyle;
		public Color BottomLineColor;
		public byte Diagonal;
		public byte DiagonalLineStyle;
		public Color DiagonalLineColor;

		// XML names of the line styles, in the order of their codes.
		private static readonly string[] StyleNames = { "none", "thin", "medium", "dashed", "dotted", "thick",
			"double", "hair", "mediumDashed", "dashDot", "mediumDashDot", "dashDotDot", "mediumDashDotDot", "slantDashDot" };

		/// <summary>
		/// Reads a border element. A side without a style has none, and one without a colour the
		/// automatic colour.
		/// </summary>
		public XmlBorder(XmlNode BorderNode)
		{
			LeftLineColor = RightLineColor = TopLineColor = BottomLineColor = DiagonalLineColor =
				ColorPalette.GetColor(ExcelColor.Automatic);
			foreach (XmlAttribute attr in BorderNode.Attributes)
			{
				if (attr.Name == "diagonalDown" && XmlBoolean.ToBit(attr.Value) == "1")
					Diagonal |= (byte)TypeOfDiagonal.Down;
				else if (attr.Name == "diagonalUp" && XmlBoolean.ToBit(attr.Value) == "1")
					Diagonal |= (byte)TypeOfDiagonal.Up;
			}
			foreach (XmlNode side in BorderNode.ChildNodes)
			{
				byte style = 0;
				Color color = ColorPalette.GetColor(ExcelColor.Automatic);
				if (side.Attributes["style"] != null)
				{
					int index = Array.IndexOf(StyleNames, side.Attributes["style"].Value);
					if (index < 0)
						throw new ExcelDataFormatException("Unknown value of style attribute of border. Value = " + side.Attributes["style"].Value + ".");
					style = (byte)index;
				}
				if (side.FirstChild != null)
					color = XmlColor.GetColor(side.FirstChild);
				switch (side.Name)
				{
					case "left": LeftLineStyle = style; LeftLineColor = color; break;
					case "right": RightLineStyle = style; RightLineColor = color; break;
					case "top": TopLineStyle = style; TopLineColor = color; break;
					case "bottom": BottomLineStyle = style; BottomLineColor = color; break;
					case "diagonal": DiagonalLineStyle = style; DiagonalLineColor = color; break;
				}
			}
		}

		/// <summary>
		/// Takes the border of a cell format.
		/// </summary>
		public XmlBorder(XF Xf)
		{
			LeftLineStyle = Xf.LeftLineStyle;
			LeftLineColor = Xf.LeftLineColor;
			RightLineStyle = Xf.RightLineStyle;
			RightLineColor = Xf.RightLineColor;
			TopLineStyle = Xf.TopLineStyle;
			TopLineColor = Xf.TopLineColor;
			BottomLineStyle = Xf.BottomLineStyle;
			BottomLineColor = Xf.BottomLineColor;
			Diagonal = Xf.Diagonal;
			DiagonalLineStyle = Xf.DiagonalLineStyle;
			DiagonalLineColor = Xf.DiagonalLineColor;
		}

		/// <summary>
		/// Writes the border element, sides in the order the schema asks: left, right, top,
		/// bottom, diagonal. The automatic colour is written as auto.
		/// </summary>
		internal string CreateTagBorder()
		{
			StringBuilder tag = new StringBuilder("<border");
			if ((Diagonal & (byte)TypeOfDiagonal.Down) != 0)
				tag.Append(" diagonalDown=\"1\"");
			if ((Diagonal & (byte)TypeOfDiagonal.Up) != 0)
				tag.Append(" diagonalUp=\"1\"");
			tag.Append(">");
			tag.Append(CreateTagSide("left", LeftLineStyle, LeftLineColor));
			tag.Append(CreateTagSide("right", RightLineStyle, RightLineColor));
			tag.Append(CreateTagSide("top", TopLineStyle, TopLineColor));
			tag.Append(CreateTagSide("bottom", BottomLineStyle, BottomLineColor));
			tag.Append(CreateTagSide("diagonal", DiagonalLineStyle, DiagonalLineColor));
			tag.Append("</border>");
			return tag.ToString();
		}

		private static string CreateTagSide(string Name, byte Style, Color LineColor)
		{
			if (Style == 0)
				return "<" + Name + " />";
			string color = LineColor == ColorPalette.GetColor(ExcelColor.Automatic) ? "auto=\"1\"" :
				"rgb=\"" + LineColor.ToArgb().ToString("X8") + "\"";
			return "<" + Name + " style=\"" + StyleNames[Style] + "\"><color " + color + " /></" + Name + ">";
		}
	}
}
