using System;
using System.Xml;
using System.Drawing;

namespace Docs.Excel
{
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

		internal string CreateTagBorder()
		{
			throw new NotImplementedException();
		}
	}
}
