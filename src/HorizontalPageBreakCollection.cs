/*
 * Holds a worksheet's row page breaks. They are loaded from a binary record (an Int16 count, then
 * that many entries) or from the children of a rowBreaks XML element, or built by Add. HasRow,
 * Remove and WriteTo first sort the list with HorizontalPageBreak's own ordering, so indexer
 * positions follow the last sort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace Docs.Excel
{
	/// <summary>
	/// Contains horizontal page breaks for a worksheet, in order of the indexes of the break rows.
	/// </summary>
	public class HorizontalPageBreakCollection
	{
		private List<HorizontalPageBreak> pageBreaks;
		internal HorizontalPageBreakCollection()
		{
			pageBreaks = new List<HorizontalPageBreak>();
		}
		internal HorizontalPageBreakCollection(GenericBiff biff)
		{
			pageBreaks = new List<HorizontalPageBreak>();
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
					pageBreaks.Add(new HorizontalPageBreak(reader));
				}
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of HorizontalPageBreakCollection.", ex);
			}
		}
		///<exception cref="Docs.Excel.ExcelIndexException"></exception>
		internal HorizontalPageBreakCollection(XmlNode tag_rowBreaks)
		{
			pageBreaks = new List<HorizontalPageBreak>();
			int rowNum;
			HorizontalPageBreak pageBreak ;
			foreach (XmlNode node in tag_rowBreaks.ChildNodes)
				foreach (XmlAttribute attr in node.Attributes)
				{
					// Each child's id attribute becomes one break with LastColumn 255. Children
					// without an id are skipped, and duplicate rows are not filtered here.
					if (attr.Name == "id")
					{
						if (!int.TryParse(attr.Value, out rowNum))
							throw new ExcelIndexException("Incorrect row index of hotizontal page break.");
						pageBreak = new HorizontalPageBreak();
						pageBreak.LastColumn = 255;
						pageBreak.Row = rowNum;
						pageBreaks.Add(pageBreak);
					}
				}
		}
		public void Add(int rowIndex)
		{
			// A row already present is ignored, so Add never creates a second break for the same
			// row.
			if(!HasRow(rowIndex))
			{
				HorizontalPageBreak pageBreak;
				pageBreak = new HorizontalPageBreak();
				pageBreak.Row = rowIndex;
				pageBreak.FirstColumn = 0;
				pageBreak.LastColumn = 255;
				pageBreaks.Add(pageBreak);
			}
		}
		public bool HasRow(int rowIndex)
		{
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
				if (pageBreaks[i].Row == rowIndex)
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
		public void Remove(int rowIndex)
		{
			pageBreaks.Sort();
			// Only the first match is removed, and a missing row leaves the list unchanged.
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				if (pageBreaks[i].Row == rowIndex)
				{
					pageBreaks.RemoveAt(i);
					return;
				}
			}
		}
		internal void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((Int16)27);
			// The length covers the Int16 count plus three Int16 values per break, so 3 breaks
			// give 3*6+2 = 20.
			writer.NotCryptedWrite((Int16)(Count*6+2));
			writer.Write((Int16)Count);
			pageBreaks.Sort();
			for (int i = 0; i < pageBreaks.Count; i++)
			{
				writer.Write((Int16)pageBreaks[i].Row);
				writer.Write((Int16)pageBreaks[i].FirstColumn);
				writer.Write((Int16)pageBreaks[i].LastColumn);
			}
		}
		public HorizontalPageBreak this[int index]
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
