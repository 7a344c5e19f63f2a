using System;
using System.IO;
using System.Data;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// Represents a worksheet of the workbook: its cells, rows and columns, view and print
	/// options, header and footer, page breaks and pictures.
	/// See also: <see cref="ExcelWorkbook"/> class.
	/// </summary>
	public class ExcelWorksheet
	{
		internal string _Name;
		internal int WorksheetNumber;
		internal ExcelWorkbook ParentWbook;

		internal ExcelCellCollection _Cells;
		internal ExcelRowCollection _Rows;
		internal ExcelColumnCollection _Columns;
		internal ColumnInfoCollection ColumnWidths;
		internal WorksheetOptions _ViewOptions;
		internal ExcelHeaderFooter _Header;
		internal ExcelHeaderFooter _Footer;
		internal HorizontalPageBreakCollection _HorizontalPageBreaks;
		internal VerticalPageBreakCollection _VerticalPageBreaks;
		internal ExcelPictureCollection _ExcelPictureList;
		internal ProtectedSheet _ProtectedSheet;

		//Records of the worksheet stream
		internal MergeredExcelCellsCollection MergeredCells;
		internal Dimension Dimension;
		internal Index Index;
		internal DBCellCollection DBCells;
		internal List<SHRFMLA> ShrFmlaList;
		internal List<GenericBiff> note;
		internal List<HyperlinkRecord> HyperlinkList;
		internal List<XmlHyperlink> XmlHyperlinkList;

		//Parts of a read XLSX sheet that are written back as they were
		internal byte[] commentsBuffer;
		internal byte[] vmlBuffer;

		/// <summary>
		/// Creates a new instance of the <see cref="ExcelWorksheet"/> class.
		/// </summary>
		/// <param name="Name">Name of the worksheet.</param>
		/// <param name="ParentWbook">Workbook in which the worksheet is located.</param>
		internal ExcelWorksheet(string Name, ExcelWorkbook ParentWbook)
		{
			this._Name = Name;
			this.ParentWbook = ParentWbook;
			this.WorksheetNumber = ParentWbook._Worksheets.Count;

			Dimension = new Dimension(0, 0, 0, 0);
			Index = new Index(0, 0, 0);
			_Rows = new ExcelRowCollection(this);
			_Cells = new ExcelCellCollection(this);
			_Columns = new ExcelColumnCollection(this);
			ColumnWidths = new ColumnInfoCollection(this);
			_ViewOptions = new WorksheetOptions(this);
			_Header = new ExcelHeaderFooter(this, true);
			_Footer = new ExcelHeaderFooter(this, false);
			_HorizontalPageBreaks = new HorizontalPageBreakCollection();
			_VerticalPageBreaks = new VerticalPageBreakCollection();
			_ExcelPictureList = new ExcelPictureCollection(this);
			_ProtectedSheet = new ProtectedSheet();

			MergeredCells = new MergeredExcelCellsCollection();
			DBCells = new DBCellCollection();
			ShrFmlaList = new List<SHRFMLA>();
			note = new List<GenericBiff>();
			HyperlinkList = new List<HyperlinkRecord>();
			XmlHyperlinkList = new List<XmlHyperlink>();
			DefaultColumnWidth = 64;
		}

		/// <summary>
		/// The cell format of an empty cell: the default cell XF of the workbook.
		/// </summary>
		internal XF XFEmptyCell
		{
			get { return ParentWbook.XfTable[15]; }
		}

		/// <summary>
		/// Gets the name of the worksheet.
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		/// Gets the cells of the worksheet.
		/// </summary>
		public ExcelCellCollection Cells
		{
			get { return _Cells; }
		}

		/// <summary>
		/// Gets the rows of the worksheet.
		/// </summary>
		public ExcelRowCollection Rows
		{
			get { return _Rows; }
		}

		/// <summary>
		/// Gets the columns of the worksheet.
		/// </summary>
		public ExcelColumnCollection Columns
		{
			get { return _Columns; }
		}

		/// <summary>
		/// Gets the pictures of the worksheet.
		/// </summary>
		public ExcelPictureCollection Pictures
		{
			get { return _ExcelPictureList; }
		}

		/// <summary>
		/// Gets the view and print options of the worksheet.
		/// </summary>
		public WorksheetOptions ViewOptions
		{
			get { return _ViewOptions; }
		}

		/// <summary>
		/// Gets the page header of the worksheet.
		/// </summary>
		public ExcelHeaderFooter Header
		{
			get { return _Header; }
		}

		/// <summary>
		/// Gets the page footer of the worksheet.
		/// </summary>
		public ExcelHeaderFooter Footer
		{
			get { return _Footer; }
		}

		/// <summary>
		/// Gets the horizontal page breaks of the worksheet.
		/// </summary>
		public HorizontalPageBreakCollection HorizontalPageBreaks
		{
			get { return _HorizontalPageBreaks; }
		}

		/// <summary>
		/// Gets the vertical page breaks of the worksheet.
		/// </summary>
		public VerticalPageBreakCollection VerticalPageBreaks
		{
			get { return _VerticalPageBreaks; }
		}

		/// <summary>
		/// Width in pixels of the columns without a width of their own (the DEFCOLWIDTH record).
		/// </summary>
		internal short DefaultColumnWidth
		{
			get { return ColumnWidths.DefColumnWidth; }
			set { ColumnWidths.DefColumnWidth = value; }
		}

		/// <summary>
		/// Creates a table named after the worksheet: the first row gives the column names and
		/// each row below it becomes a row of the table with the cell values.
		/// </summary>
		public DataTable WriteToDataTable()
		{
			DataTable table = new DataTable(_Name);
			ExcelRow[] rows = _Rows.GetRows();
			int columnCount = 0;
			foreach (ExcelRow row in rows)
				columnCount = Math.Max(columnCount, row.LastCellIndex);

			for (int j = 0; j < columnCount; j++)
			{
				object caption = rows.Length > 0 && rows[0].RowIndex == 0 ? _Rows[0][j].Value : null;
				string name = caption == null ? string.Empty : caption.ToString();
				if (name.Length == 0 || table.Columns.Contains(name))
					name = "Column" + (j + 1).ToString();
				table.Columns.Add(name, typeof(object));
			}

			int lastRow = rows.Length > 0 ? rows[rows.Length - 1].RowIndex : 0;
			for (int i = 1; i <= lastRow; i++)
			{
				DataRow dataRow = table.NewRow();
				for (int j = 0; j < columnCount; j++)
					dataRow[j] = _Rows[i][j].Value ?? DBNull.Value;
				table.Rows.Add(dataRow);
			}
			return table;
		}

		/// <summary>
		/// Fills the worksheet from a table: the column names in the first row, then one row for
		/// each row of the table.
		/// </summary>
		/// <param name="table">Table whose values are set to the cells.</param>
		public void ReadFromDataTable(DataTable table)
		{
			for (int j = 0; j < table.Columns.Count; j++)
				_Cells[0, j].Value = table.Columns[j].ColumnName;

			for (int i = 0; i < table.Rows.Count; i++)
				for (int j = 0; j < table.Columns.Count; j++)
					if (table.Rows[i][j] != DBNull.Value)
						_Cells[i + 1, j].Value = table.Rows[i][j];
		}

		/// <summary>
		/// Creates the part of the worksheet in an XLSX package and returns the relationship of
		/// the workbook to it.
		/// </summary>
		internal Relationship CreateWorksheetPart(Package package, Uri workbookUri, CompressionOption compression, float percent)
		{
			throw new NotImplementedException();
		}
	}
}
