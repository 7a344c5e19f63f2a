/*
 * Keeps the xf children of a cellStyleXfs element in file order, looked up by position; each XF is
 * built against the font, format, border and fill tables passed in.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	/// Cell style formats of the styles part (cellStyleXfs), in file order.
	/// </summary>
	internal class XmlCellStyleXFCollection
	{
		private List<XF> XfList;

		public XmlCellStyleXFCollection()
		{
			XfList = new List<XF>();
		}

		public XmlCellStyleXFCollection(XmlNode CellStyleXfs, ExcelCellFontCollection Fonts, FormatCollection Formats,
			XmlBorderCollection Borders, XmlFillCollection Fills)
		{
			XfList = new List<XF>();
			// Other child nodes are skipped.
			foreach (XmlNode xf in CellStyleXfs.ChildNodes)
				if (xf.Name == "xf")
					XfList.Add(new XF(xf, Fonts, Formats, Borders, Fills));
		}

		public XF this[int Index]
		{
			get { return XfList[Index]; }
		}
	}
}
