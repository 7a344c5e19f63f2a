/*
 * Keeps cell format entries in a list whose position serves as the XF index. Entries come from
 * AddXF or from the xf children of a cellXfs element. GetIndex maps an entry back to its position,
 * and WriteTo writes each entry as an XFRecord in list order.
 */
using System;
using System.Collections;
using System.Xml;
namespace Docs.Excel
{
	internal class XFCollection
	{
		ArrayList XfTable;
		public XFCollection()
		{
			XfTable = new ArrayList();
		}
		public void AddXF(XF NewXF)
		{
			XfTable.Add(NewXF);
		}
		///<exception cref="Docs.Excel.ExcelDataFormatException"></exception>
		///<exception cref="Docs.Excel.ExcelIndexException"></exception>
		internal void AddXmlCellXfs(XmlNode XmlCellXfs, ExcelCellFontCollection Fonts,
			FormatCollection Formats, XmlBorderCollection XmlBorders, XmlFillCollection XmlFills,
			ExcelWorkbook parentWorkbook)
		{
			XmlAttribute attr = XmlCellXfs.Attributes["count"];
			if(attr==null)
				throw new ExcelDataFormatException("Not found \"count\" attribute of cellXfs.");
			int amount;
			// The count attribute is required and must parse as an int. It sets how many children
			// are read, so any children beyond it are ignored.
			if (!int.TryParse(attr.Value, out amount))
				throw new ExcelDataFormatException("Incorrect value of count attribute of cellXfs." +
				" Value of count attribute = \"" + attr.Value + "\".");
			float increment = 12;
			// Progress is reported every ten entries and adds up to 12 for ten or more entries.
			// For example, 25 entries give 12f/(25/10) = 6 per call over two calls. Fewer than ten
			// entries report no progress.
			if (amount > 10)
                increment = 12f/(amount / 10);
			XmlNodeList ChildNodes = XmlCellXfs.ChildNodes;
			for(int i=0; i<amount; i++)
			{
				if(ChildNodes[i].Name!="xf")
					throw new ExcelDataFormatException("Unknown child elements of cellXfs. Name of unknown child elements - \"" + 
						ChildNodes[i].Name + "\".");
					XfTable.Add(new XF(ChildNodes[i],Fonts,Formats, XmlBorders, XmlFills));
				if ((i + 1) % 10 == 0)
					parentWorkbook.OnProgress(increment);
			}
		}
		public XF this[int Index]
		{
			get
			{
				return (XF)XfTable[Index];
			}
			set
			{
				XfTable[Index] = value;
			}
		}
		public int Count
		{
			get
			{
				return XfTable.Count;
			}

		}
		public int GetIndex(XF Xf)
		{
			// Returns the first matching position, or -1 when no entry matches.
			int Index = -1;
			for (int i = 0; i < XfTable.Count; i++)
			{
				// The cast makes == the value comparison of XF, so an equal but separate XF matches.
				if ((XF)XfTable[i] == Xf)
				{
					Index = i;
					break;
				}
			}
			return Index;
		}
		///<exception cref="System.OverflowException"></exception>
		public void WriteTo(WorkbookWriter writer)
		{
			foreach (XF Xf in XfTable)
			{
				(new XFRecord(Xf)).WriteTo(writer);	
			}
		}
	}
}
