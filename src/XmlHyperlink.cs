using System;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	/// One hyperlink element of a sheet part. An external link keeps its target in a relationship
	/// of the sheet part; a link inside the workbook keeps it in the location attribute.
	/// </summary>
	internal class XmlHyperlink
	{
		internal ExcelCellAddress CellAddress;
		internal string Link;
		internal string Location;
		internal string Display;
		internal string Tooltip;
		internal bool HasTooltip;
		internal bool IsExternal;

		/// <summary>
		/// Reads a hyperlink element; the first cell of its ref is the cell of the link.
		/// </summary>
		public XmlHyperlink(XmlNode HyperlinkNode, PackagePart WorksheetPart)
		{
			foreach (XmlAttribute attr in HyperlinkNode.Attributes)
			{
				switch (attr.Name)
				{
					case "ref":
						CellAddress = ExcelCellCollection.GetSimpleIndex(attr.Value.Split(':')[0], 0);
						break;
					case "r:id":
						IsExternal = true;
						Link = WorksheetPart.GetRelationship(attr.Value).TargetUri.OriginalString;
						break;
					case "location":
						Location = attr.Value;
						break;
					case "display":
						Display = attr.Value;
						break;
					case "tooltip":
						Tooltip = attr.Value;
						HasTooltip = true;
						break;
				}
			}
		}

		/// <summary>
		/// Takes the hyperlink of a cell for writing: a bookmark into the workbook becomes the
		/// location, any other link an external target.
		/// </summary>
		public XmlHyperlink(BasicExcelCell Cell)
		{
			CellAddress = Cell._CellIndex;
			IsExternal = Cell.Hyperlink.TypeOfLink != TypeOfHyperlink.BOOKMARK;
			if (IsExternal)
				Link = Cell.Hyperlink.Link;
			else
				Location = Cell.Hyperlink.Link;
			Display = Cell.Hyperlink.Description;
			Tooltip = Cell.Hyperlink.Tooltip;
			HasTooltip = Tooltip != null;
		}
	}
}
