/*
 * Holds a worksheet's column page breaks. They are loaded from a binary record (an Int16 count,
 * then that many entries) or from the children of a colBreaks XML element, or built by Add.
 * HasColumn, Remove and WriteTo first sort the list with VerticalPageBreak's own ordering, so
 * indexer positions follow the last sort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace Docs.Excel
{
	/// <summary>
	/// Contains vertical page breaks for a worksheet, in order of the indexes of the break columns.
	/// </summary>
	public class VerticalPageBreakCollection
	{
		private List<VerticalPageBreak> pageBreaks;
		internal VerticalPageBreakCollection()
		{
			pageBreaks = new List<VerticalPageBreak>();
		}
		internal VerticalPageBreakCollection(GenericBiff biff)
		{
			pageBreaks = new List<VerticalPageBreak>();
			// Any read failure, such as data shorter than the count promises, is rethrown as
			// ExcelDataFormatException with the original as its inner exception. A negative count
			// reads no entries.
			try
			{
				MemoryStream MemStream = new MemoryStream(biff.Data);
				BinaryReader reader = new BinaryReader(MemStream);
				Int16 Amount = reader.ReadInt16();
				for (int i = 0; i < Amount; i++)
				{
					pageBreaks.Add(new VerticalPageBreak(reader));
				}
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of VerticalPageBreakCollection.", ex);
			}
		}
		///<exception cref="Docs.Excel.ExcelIndexException"></exception>
		internal VerticalPageBreakCollection(XmlNode tag_colBreaks)
		{
			pageBreaks = new List<VerticalPageBreak>();
			int colNum;
			VerticalPageBreak pageBreak;
			foreach (XmlNode node in tag_colBreaks.ChildNodes)
				foreach (XmlAttribute attr in node.Attributes)
				{
					// Each child's id attribute becomes one break with LastRow -1. Children
					// without an id are skipped, and duplicate columns are not filtered here.
					if (attr.Name == "id")
					{
						if (!int.TryParse(attr.Value, out colNum))
							throw new ExcelIndexException("Incorrect column index of vertical page break.");
						pageBreak = new VerticalPageBreak();
						pageBreak.LastRow = -1;
						pageBreak.Column = colNum;
						pageBreaks.Add(pageBreak);
					}
				}
		}
		public void Add(int columnIndex)
		{
			// A column already present is ignored, so Add never creates a second break for the
			// same column.
			if(!HasColumn(columnIndex))
			{
				VerticalPageBreak pageBreak;
				pageBreak = new VerticalPageBreak();
				pageBreak.Column = columnIndex;
				pageBreak.FirstRow = 0;
				pageBreak.LastRow = -1;
				pageBreaks.Add(pageBreak);
			}
		}
		public bool HasColumn(int columnIndex)
		{
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
				if (pageBreaks[i].Column == columnIndex)
					return true;
			return false;
		}
		public void Clear()
		{
			pageBreaks.Clear();
		}
		public void Sort()
		{
			pageBreaks.Sort();
		}
		public void Remove(int columnIndex)
		{
			pageBreaks.Sort();
			// Only the first match is removed, and a missing column leaves the list unchanged.
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Column == columnIndex)
				{
					pageBreaks.RemoveAt(i);
					return;
				}
			}
		}
		internal void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((Int16)26);
			// The length covers the Int16 count plus three Int16 values per break, so 3 breaks
			// give 3*6+2 = 20.
			writer.NotCryptedWrite((Int16)(Count*6+2));
			writer.Write((Int16)Count);
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				writer.Write((Int16)pageBreaks[i].Column);
				writer.Write((Int16)pageBreaks[i].FirstRow);
				writer.Write((Int16)pageBreaks[i].LastRow);
			}
		}
		public VerticalPageBreak this[int index]
		{
			get
			{
				return pageBreaks[index];
			}
		}
		///<summary>Returns count of pagebreaks in the collection.</summary>
		///<returns>The count of pagebreaks in the collection.</returns>
		public int Count
		{
			get
			{
				return pageBreaks.Count;
			}
		}
	}
}
