using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	/// Ordered border table; a position in it is the border index that cell formats refer to.
	/// </summary>
	internal class XmlBorderCollection
	{
		private List<XmlBorder> XmlBorderList;

		public XmlBorderCollection()
		{
			XmlBorderList = new List<XmlBorder>();
		}

		/// <summary>
		/// Reads the border children of the borders element.
		/// </summary>
		public XmlBorderCollection(XmlNode Borders)
		{
			XmlBorderList = new List<XmlBorder>();
			foreach (XmlNode border in Borders.ChildNodes)
				if (border.Name == "border")
					XmlBorderList.Add(new XmlBorder(border));
		}

		/// <summary>
		/// Builds the table from the cell formats and sets each format's IndBorder. Index 0 is the
		/// border without lines; formats with equal borders share one entry.
		/// </summary>
		public XmlBorderCollection(XFCollection XfList)
		{
			XmlBorderList = new List<XmlBorder>();
			List<string> tags = new List<string>();
			XmlBorder empty = new XmlBorder(new XmlDocument().CreateElement("border"));
			XmlBorderList.Add(empty);
			tags.Add(empty.CreateTagBorder());
			for (int i = 0; i < XfList.Count; i++)
			{
				XmlBorder border = new XmlBorder(XfList[i]);
				string tag = border.CreateTagBorder();
				int index = tags.IndexOf(tag);
				if (index < 0)
				{
					XmlBorderList.Add(border);
					tags.Add(tag);
					index = tags.Count - 1;
				}
				XfList[i].IndBorder = index;
			}
		}

		public int Count
		{
			get { return XmlBorderList.Count; }
		}

		public XmlBorder this[int Index]
		{
			get { return XmlBorderList[Index]; }
		}
	}
}
