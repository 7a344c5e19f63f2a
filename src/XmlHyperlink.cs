using System;
using System.Xml;

namespace Docs.Excel
{
	internal class XmlHyperlink
	{
		internal ExcelCellAddress CellAddress;
		internal string Link;
		internal string Location;
		internal string Display;
		internal string Tooltip;
		internal bool HasTooltip;
		internal bool IsExternal;

		public XmlHyperlink(XmlNode HyperlinkNode, PackagePart WorksheetPart)
		{
			throw new NotImplementedException();
		}

		public XmlHyperlink(BasicExcelCell Cell)
		{
			throw new NotImplementedException();
		}
	}
}
