using System;
using System.IO;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// The shared string table.
	/// </summary>
	internal class SST
	{
		internal List<RichTextString> RichStringList;

		public SST(ExcelWorkbook Workbook)
		{
			RichStringList = new List<RichTextString>();
		}

		public SST(PackagePart SSTPart, ExcelWorkbook Workbook)
		{
			throw new NotImplementedException();
		}

		public SST(GenericBiff Biff, Stream WorkbookStream, ExcelCellFontCollection Fonts, ExcelWorkbook Workbook)
		{
			throw new NotImplementedException();
		}

		internal int AddUserStrings(RichTextString UserString)
		{
			throw new NotImplementedException();
		}

		internal void WriteTo(WorkbookWriter writer)
		{
			throw new NotImplementedException();
		}

		internal void CreateSSTPart(Package package, Uri WorkbookUri, CompressionOption compression)
		{
			throw new NotImplementedException();
		}
	}
}
