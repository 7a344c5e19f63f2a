using System;
using System.Xml;

namespace Docs.Excel
{
	internal class XmlCellStyleXFCollection
	{
		public XmlCellStyleXFCollection()
		{
		}

		public XmlCellStyleXFCollection(XmlNode CellStyleXfs, ExcelCellFontCollection Fonts, FormatCollection Formats,
			XmlBorderCollection Borders, XmlFillCollection Fills)
		{
			throw new NotImplementedException();
		}

		public XF this[int Index]
		{
			get { throw new NotImplementedException(); }
		}
	}
}
