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
			const string relationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
			int number = WorksheetNumber + 1;
			PackagePart part = package.CreatePart(new Uri("/xl/worksheets/sheet" + number + ".xml", UriKind.Relative),
				"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
			part.compression = compression;
			System.Text.StringBuilder xml = new System.Text.StringBuilder();
			xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?><worksheet " +
				"xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + relationships + "\">");

			// View: grid lines, headings, direction, zoom, frozen pane and active cell.
			WorksheetOptions view = _ViewOptions;
			xml.Append("<sheetViews><sheetView showGridLines=\"" + view.showGridLines + "\" showRowColHeaders=\"" +
				view.showHeadings + "\" rightToLeft=\"" + view.rightToLeft + "\" zoomScale=\"" + view.zoom +
				"\"" + (WorksheetNumber == 0 ? " tabSelected=\"1\"" : "") + " workbookViewId=\"0\">");
			string selectionPane = "";
			if (view.panes.isFrozen)
			{
				xml.Append("<pane xSplit=\"" + view.panes._xSPlit + "\" ySplit=\"" + view.panes._ySplit + "\" topLeftCell=\"" +
					view.panes._TopLeftCell + "\" activePane=\"" + view.panes.GetActivePane() + "\" state=\"frozen\" />");
				selectionPane = " pane=\"" + view.panes.GetActivePane() + "\"";
			}
			xml.Append("<selection" + selectionPane + " activeCell=\"" + view.activeCell + "\" sqref=\"" + view.activeCell +
				"\" /></sheetView></sheetViews>");

			if (ColumnWidths.Count > 0)
			{
				xml.Append("<cols>");
				foreach (ColumnDescriptor column in ColumnWidths.Values)
					xml.Append(column.CreateColTag(column.ColumnIndex, column.ColumnIndex));
				xml.Append("</cols>");
			}

			xml.Append("<sheetData>");
			foreach (ExcelRow row in _Rows.GetRows())
				xml.Append(row.CreateTagRow());
			xml.Append("</sheetData>");

			if (_ProtectedSheet.IsProtected)
			{
				ProtectedSheet p = _ProtectedSheet;
				xml.Append("<sheetProtection");
				if (p.HashPassword != 0)
					xml.Append(" password=\"" + ((ushort)p.HashPassword).ToString("X4") + "\"");
				// Each attribute tells whether the action is locked: 1 locked, 0 allowed.
				string[] names = { "objects", "scenarios", "formatCells", "formatColumns", "formatRows", "insertColumns",
					"insertRows", "insertHyperlinks", "deleteColumns", "deleteRows", "selectLockedCells", "sort",
					"autoFilter", "pivotTables", "selectUnlockedCells" };
				bool[] allowed = { p.Objects, p.Scenarios, p.FormatCells, p.FormatColumns, p.FormatRows, p.InsertColumns,
					p.InsertRows, p.InsertHyperlinks, p.DeleteColumns, p.DeleteRows, p.SelectLockedCells, p.Sort,
					p.AutoFilter, p.PivotTables, p.SelectUnlockedCells };
				xml.Append(" sheet=\"1\"");
				for (int i = 0; i < names.Length; i++)
					xml.Append(" " + names[i] + "=\"" + (allowed[i] ? "0" : "1") + "\"");
				xml.Append(" />");
			}

			if (MergeredCells.Count > 0)
			{
				xml.Append("<mergeCells count=\"" + MergeredCells.Count + "\">");
				for (int i = 0; i < MergeredCells.Count; i++)
					xml.Append(MergeredCells[i].CreateTagMergeCell());
				xml.Append("</mergeCells>");
			}

			if (XmlHyperlinkList.Count > 0)
			{
				xml.Append("<hyperlinks>");
				foreach (XmlHyperlink link in XmlHyperlinkList)
				{
					xml.Append("<hyperlink ref=\"" + link.CellAddress.ToString() + "\"");
					if (link.IsExternal)
						xml.Append(" r:id=\"" + part.CreateRelationship(new Uri(link.Link, UriKind.RelativeOrAbsolute),
							TargetMode.External, relationships + "/hyperlink").Id + "\"");
					else
						xml.Append(" location=\"" + package.XmlValidateString(link.Location) + "\"");
					if (link.Display != null)
						xml.Append(" display=\"" + package.XmlValidateString(link.Display) + "\"");
					if (link.HasTooltip)
						xml.Append(" tooltip=\"" + package.XmlValidateString(link.Tooltip) + "\"");
					xml.Append(" />");
				}
				xml.Append("</hyperlinks>");
			}

			xml.Append("<pageSetup orientation=\"" + (view.orientation == WorksheetOrientation.Landscape ? "landscape" : "portrait") + "\" />");

			if (_Header.HasHeaderFooter || _Footer.HasHeaderFooter)
			{
				xml.Append("<headerFooter differentOddEven=\"" + (_Header.IsDifferentOddEven ? "1" : "0") +
					"\" differentFirst=\"" + (_Header.IsDifferentFirst ? "1" : "0") + "\">");
				// Schema order: odd, even and first page, the header before the footer.
				if (_Header.DefaultString != "") xml.Append(_Header.CreateHeaderFooterTag("odd"));
				if (_Footer.DefaultString != "") xml.Append(_Footer.CreateHeaderFooterTag("odd"));
				if (_Header.EvenPageString != "") xml.Append(_Header.CreateHeaderFooterTag("even"));
				if (_Footer.EvenPageString != "") xml.Append(_Footer.CreateHeaderFooterTag("even"));
				if (_Header.FirstPageString != "") xml.Append(_Header.CreateHeaderFooterTag("first"));
				if (_Footer.FirstPageString != "") xml.Append(_Footer.CreateHeaderFooterTag("first"));
				xml.Append("</headerFooter>");
			}

			if (_HorizontalPageBreaks.Count > 0)
			{
				_HorizontalPageBreaks.Sort();
				xml.Append("<rowBreaks count=\"" + _HorizontalPageBreaks.Count + "\" manualBreakCount=\"" + _HorizontalPageBreaks.Count + "\">");
				for (int i = 0; i < _HorizontalPageBreaks.Count; i++)
					xml.Append("<brk id=\"" + _HorizontalPageBreaks[i].Row + "\" max=\"16383\" man=\"1\" />");
				xml.Append("</rowBreaks>");
			}
			if (_VerticalPageBreaks.Count > 0)
			{
				_VerticalPageBreaks.Sort();
				xml.Append("<colBreaks count=\"" + _VerticalPageBreaks.Count + "\" manualBreakCount=\"" + _VerticalPageBreaks.Count + "\">");
				for (int i = 0; i < _VerticalPageBreaks.Count; i++)
					xml.Append("<brk id=\"" + _VerticalPageBreaks[i].Column + "\" max=\"1048575\" man=\"1\" />");
				xml.Append("</colBreaks>");
			}

			// Pictures go to a drawing part, which CreateXmlDrawing writes from the relative target.
			if (_ExcelPictureList.Count > 0)
			{
				Uri drawingUri = new Uri("../drawings/drawing" + number + ".xml", UriKind.Relative);
				xml.Append("<drawing r:id=\"" + part.CreateRelationship(drawingUri, TargetMode.Internal, relationships + "/drawing").Id + "\" />");
				_ExcelPictureList.CreateXmlDrawing(package, drawingUri, compression);
			}

			// Comments and their VML shapes of a read file are written back as they were.
			if (commentsBuffer != null)
			{
				PackagePart comments = package.CreatePart(new Uri("/xl/comments" + number + ".xml", UriKind.Relative),
					"application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml");
				comments.compression = compression;
				comments.PartData = commentsBuffer;
				part.CreateRelationship(new Uri("../comments" + number + ".xml", UriKind.Relative), TargetMode.Internal, relationships + "/comments");
			}
			if (vmlBuffer != null)
			{
				PackagePart vml = package.CreatePart(new Uri("/xl/drawings/vmlDrawing" + number + ".vml", UriKind.Relative),
					"application/vnd.openxmlformats-officedocument.vmlDrawing");
				vml.compression = compression;
				vml.PartData = vmlBuffer;
				xml.Append("<legacyDrawing r:id=\"" + part.CreateRelationship(new Uri("../drawings/vmlDrawing" + number + ".vml", UriKind.Relative),
					TargetMode.Internal, relationships + "/vmlDrawing").Id + "\" />");
			}

			xml.Append("</worksheet>");
			part.PartData = System.Text.Encoding.UTF8.GetBytes(xml.ToString());
			ParentWbook.OnProgress(percent);

			return package.GetPart(workbookUri).CreateRelationship(new Uri("worksheets/sheet" + number + ".xml", UriKind.Relative),
				TargetMode.Internal, relationships + "/worksheet");
		}
	}
}
