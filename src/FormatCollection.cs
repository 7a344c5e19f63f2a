/*
 * Maps number-format indexes to format strings for a workbook. The constructor fills a fixed table
 * of built-in formats, InitStandartFormatTable copies it into the working Formats list, and
 * AddFormat or AddXmlFormats then add entries or override them. Lookups go both ways, from index
 * to string and from string to index. The two writers, CreateTagNumFmts and WriteTo, emit only
 * entries whose string is not in the built-in table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
namespace Docs.Excel
{
	internal class FormatCollection
	{
		/// <summary>
		/// Working index-to-string table used by every lookup and writer; it stays empty until
		/// InitStandartFormatTable or AddFormat fills it.
		/// </summary>
		internal SortedList<short,string> Formats;
		/// <summary>
		/// Built-in formats keyed by a fixed index, with indexes 23 to 36 absent. A string found
		/// here counts as built-in by value, whatever index it sits under in Formats.
		/// </summary>
		internal SortedList<short, string> StandartFormats;
		public FormatCollection()
		{
			StandartFormats = new SortedList<short, string>();
			Formats = new SortedList<short, string>();
			StandartFormats.Add(0  , "");
			StandartFormats.Add(1  , "0");
			StandartFormats.Add(2  , "0.00");
			StandartFormats.Add(3  , "#,##0");
			StandartFormats.Add(4  , "#,##0.00");
			StandartFormats.Add(5  , "($#,##0_);($#,##0)");
			StandartFormats.Add(6  , "($#,##0_);[Red]($#,##0)");
			StandartFormats.Add(7  , "($#,##0.00_);($#,##0.00)");
			StandartFormats.Add(8  , "($#,##0.00_);[Red]($#,##0.00)");
			StandartFormats.Add(9  , "0%");
			StandartFormats.Add(10 , "0.00%");
			StandartFormats.Add(11 , "0.00E+00");
			StandartFormats.Add(12 , "# ?/?");
			StandartFormats.Add(13 , "# ??/??");
			StandartFormats.Add(14 , "mm/dd/yyyy");
			StandartFormats.Add(15 , "d-mmm-yy");
			StandartFormats.Add(16 , "d-mmm");
			StandartFormats.Add(17 , "mmm-yy");
			StandartFormats.Add(18 , "h:mm AM/PM");
			StandartFormats.Add(19 , "h:mm:ss AM/PM");
			StandartFormats.Add(20 , "h:mm");
			StandartFormats.Add(21 , "h:mm:ss");
			StandartFormats.Add(22 , "mm/dd/yyyy h:mm");
			StandartFormats.Add(37 , "(#,##0_);(#,##0)");
			StandartFormats.Add(38 , "(#,##0_);[Red](#,##0)");
			StandartFormats.Add(39 , "(#,##0.00_);(#,##0.00)");
			StandartFormats.Add(40 , "(#,##0.00_);[Red](#,##0.00)");
			StandartFormats.Add(41 , "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)");
			StandartFormats.Add(42 , "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)");
			StandartFormats.Add(43 , "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)");
			StandartFormats.Add(44 , "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)");
			StandartFormats.Add(45 , "mm:ss");
			StandartFormats.Add(46 , "[h]:mm:ss");
			StandartFormats.Add(47 , "mm:ss.0");
			StandartFormats.Add(48 , "##0.0E+0");
			StandartFormats.Add(49 , "@");
		}
		///<exception cref = "Docs.Excel.ExcelDataFormatException"></exception>
		internal void AddXmlFormats(XmlNode XmlFormatCollection)
		{
			// The count attribute is optional, so it is looked up by name and is null when absent.
			XmlAttribute XmlAttr = XmlFormatCollection.Attributes["count"];
			// Every child must be numFmt; any other element aborts the load with
			// ExcelDataFormatException, and the children before it stay added.
			foreach(XmlNode Node in XmlFormatCollection.ChildNodes)
			{
				if(Node.Name!="numFmt")
					throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - "+Node.Name);
				AddFormat(new Format(Node));
			}
		}
		/// <summary>
		/// Copies the built-in table with SortedList.Add, which throws on a key already present, so
		/// this must run only once and before any AddFormat that uses a built-in index.
		/// </summary>
		internal void InitStandartFormatTable()
		{

			IList<short> Keys = StandartFormats.Keys;

			for(int i=0; i< Keys.Count; i++)
			{
				Formats.Add(Keys[i], StandartFormats[Keys[i]]);
			}
		}
		internal void AddFormat(Format NewFormat)
		{
			// A repeated index replaces the earlier string, so the last definition read wins.
			if(Formats.ContainsKey(NewFormat.FormatIndex))
				Formats[NewFormat.FormatIndex] = NewFormat.FormatString;
			else
				Formats.Add(NewFormat.FormatIndex, NewFormat.FormatString);
		}
		/// <summary>
		/// Returns -1 when no entry holds the string. When several entries do, IndexOfValue gives
		/// the first in ascending key order, so "0" stored at 1 and at 164 yields 1.
		/// </summary>
		internal short GetFormatIndex(string format)
		{
			if (!Formats.ContainsValue(format))
				return -1;
			else
			{
				int index =Formats.IndexOfValue(format);
				return Formats.Keys[index];
			}
		}
		public string GetFormatString(short Index)
		{
			// An unknown index falls back to "@" instead of throwing.
			if(Formats.ContainsKey(Index))
				return Formats[Index];
			else 
				return "@";
		}
		
		/// <summary>
		/// Get the format(HSSFFormat), which index in generale formats list(field Format)
		/// </summary>
		/// <param name="Key">Index of format</param>
		internal Format this[int Key]
		{
			get
			{
				// Key is cast to short and must be present, or the SortedList indexer throws
				// KeyNotFoundException.
				return new Format(Formats[(short)Key], Key);
			}
		}
		internal bool IsContainFormat(string format)
		{
			return Formats.ContainsValue(format);
		}
		public bool IsOnlyBasicFormat
		{
			get
			{
				// Compares strings, not indexes, so an entry at 164 holding "0.00" still counts as
				// basic. An empty collection returns true.
				short[] CurrentKeys = Keys;
				for (int i = 0; i < CurrentKeys.Length; i++)
				{
					if (!StandartFormats.ContainsValue(Formats[CurrentKeys[i]]))
						return false;
				}

				return true;
			}
		}
		/// <summary>
		/// Get count of formats
		/// </summary>
		public int Count
		{
			get
			{
				return Formats.Count;
			}
		}
		/// <summary>
		/// Get maximum index of all indexes
		/// </summary>
		internal int MaxIndex
		{
			get
			{
				short max;
				IList<short> Index = Keys;
				// Needs at least one format, because Index[0] throws on an empty collection.
				max = Index[0];
				for(int i=1; i<Index.Count; i++)
					if(max<Index[i])
						max = Index[i];
				return max;
			}
		}
		/// <summary>
		/// Get array, wich contain all the indexes of formats
		/// </summary>
		internal short[] Keys
		{
			get
			{
				// Returns a copy, so callers cannot change the key set through it.
				short[] Index = new short[Formats.Count];
				IList<short> Arr = Formats.Keys;
				Arr.CopyTo(Index, 0);
				return Index;
			}
		}
		/// <summary>
		/// Create tag numFmts for style.xml
		/// </summary>
		public string CreateTagNumFmts()
		{
			StringBuilder Result = new StringBuilder();
			int n = 0;
			IList<short> Keys = Formats.Keys;
			for (int i = 0; i < Keys.Count; i++)
			{
				// Uses the same filter as WriteTo, so only strings missing from the built-in table
				// are written.
				if (!StandartFormats.ContainsValue(Formats[Keys[i]]))
				{
					Result.Append(new Format(Formats[Keys[i]], Keys[i]).CreateTagNumFmt());
					n++;
				}
				
			}
			// The count is known only after the loop, so the opening tag is inserted at the front.
			// With one custom format the result starts <numFmts count="1" >.
			Result.Insert(0, "<numFmts count=\"" + n.ToString() + "\" >");
			Result.Append("</numFmts>");
			return Result.ToString();
		}
		///<exception cref="System.OverflowException"></exception>
		public void WriteTo(WorkbookWriter writer)
		{
			IList<short> Keys = Formats.Keys;
			for (int i = 0; i < Keys.Count; i++)
			{
				if (!StandartFormats.ContainsValue(Formats[Keys[i]]))
					new Format(Formats[Keys[i]], Keys[i]).WriteTo(writer);
			}
		}
	}
}
