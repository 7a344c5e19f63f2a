/*
 * Exercises the in-memory workbook model: sheet naming and the sheet-count limit, values and
 * styles read back from the same cell objects, formatted display strings, range indexers, and row
 * and column insertion, removal and moving. It also covers conversion to and from a DataSet and to
 * and from CSV. Each test builds its own ExcelWorkbook, so no state is shared between tests. Cell
 * positions are zero-based row and column pairs, and an "A1" address is also accepted as a key.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class WorkbookTests
	{
		[Fact]
		public void WorksheetsAreAddedInsertedAndRemovedWithinTheTrialLimit()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			// Adding a second sheet named "Sheet" does not fail; the Names assertion shows it is
			// stored as "Sheet(1)".
			workbook.Worksheets.Add("Sheet");
			workbook.Worksheets.Add("Sheet");
			// Inserting at index 0 shifts the existing sheets up, so the first "Sheet" is now at
			// index 1.
			workbook.Worksheets.Insert(0, "First");
			Assert.Equal(new[] { "First", "Sheet", "Sheet(1)" }, workbook.Worksheets.Names);
			// With three sheets present, a fourth Add raises ExcelTrialException, and the Names
			// check after the removal shows no sheet was added.
			Assert.Throws<ExcelTrialException>(() => workbook.Worksheets.Add("Fourth"));

			// Index 1 is the first "Sheet" after the insert; GetCellByName is called on the
			// workbook, so the name resolves without naming the sheet.
			workbook.Worksheets[1].Cells[0, 0].Value = 7.0;
			workbook.Worksheets[1].Cells[0, 0].DefinedName = "seven";
			Assert.Equal(7.0, workbook.GetCellByName("seven").Value);

			// Removal is by name, and the remaining sheets keep their order and names, so
			// "Sheet(1)" is not renamed back.
			workbook.Worksheets.Remove("First");
			Assert.Equal(new[] { "Sheet", "Sheet(1)" }, workbook.Worksheets.Names);
		}

		[Fact]
		public void ValuesAndStylesAreReadBack()
		{
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Data");
			sheet.Cells[0, 0].Value = "text";
			sheet.Cells[0, 1].Value = 1234.567;
			sheet.Cells[0, 2].Value = new DateTime(2024, 3, 5);
			sheet.Cells[0, 3].Value = true;
			// This cell keeps the default date format, so it shows month first with a two-digit
			// year and a 24-hour time.
			sheet.Cells[0, 4].Value = new DateTime(2024, 2, 29, 13, 45, 0);
			sheet.Cells[0, 5].Value = new DateTime(2024, 2, 29);
			sheet.Cells[0, 5].Style.StringFormat = "dd\\.mm\\.yyyy";
			// The format is set after the value, which shows that the order of setting Value and
			// Style does not matter.
			sheet.Cells[0, 1].Style.StringFormat = "#,##0.00";
			sheet.Cells[1, 0].Style.Font.Bold = true;
			sheet.Cells[1, 0].Style.Font.Size = 16;
			// Outside applies to the outer edges of this single cell; the Left style and Bottom
			// colour assertions check two of those edges.
			sheet.Cells[1, 1].SetBordersStyles(TypeOfMultipleBorders.Outside, TypeOfBorderLine.Thin, Color.Red);
			sheet.Cells[1, 2].SetFillColorOfCell(Color.Yellow, Color.Black, TypeOfFillPattern.Solid);
			sheet.Cells[1, 3].Style.HorizontalAlignment = TypeOfHAlignment.Right;
			// The four-index indexer takes rows 2..3 and columns 0..1, and setting IsMerged marks
			// every cell in that area, while (3, 2) lies outside it.
			sheet.Cells[2, 0, 3, 1].IsMerged = true;

			Assert.Equal("text", sheet.Cells["A1"].Value);
			Assert.Equal(new DateTime(2024, 3, 5), sheet.Cells[0, 2].Value);
			Assert.Equal(true, sheet.Cells[0, 3].Value);
			// The expected text comes from .NET formatting with the current culture, so the group
			// and decimal separators match whatever the culture uses.
			Assert.Equal(1234.567.ToString("#,##0.00"), sheet.Cells[0, 1].ValueWithFormat());
			// The default date format "MM.DD.YY h:mm", and an escaped d.m.y format as other programs write it.
			Assert.Equal("02.29.24 13:45", sheet.Cells[0, 4].ValueWithFormat());
			Assert.Equal("29.02.2024", sheet.Cells[0, 5].ValueWithFormat());
			// Conditional sections, shown without their condition; quoted text; fractions.
			double[] numbers = { 4, 4, 4, 4.5, 4 };
			string[] formats = { "[>100]\"big\";\"small\"", "[<100]0.0;0", "0 \"items\"", "# ?/?", "# ?/2" };
			string[] shown = { "small", "4.0", "4 items", "4 1/2", "4 " };
			for (int i = 0; i < formats.Length; i++)
			{
				// Row 6 keeps these cells apart from the styled cells in rows 0 to 3.
				sheet.Cells[6, i].Value = numbers[i];
				sheet.Cells[6, i].Style.StringFormat = formats[i];
				Assert.Equal(shown[i], sheet.Cells[6, i].ValueWithFormat());
			}
			Assert.True(sheet.Cells[1, 0].Style.Font.Bold);
			Assert.Equal(16, sheet.Cells[1, 0].Style.Font.Size);
			Assert.Equal(TypeOfBorderLine.Thin, sheet.Cells[1, 1].Style.Borders.LeftLineStyle);
			Assert.Equal(Color.Red.ToArgb(), sheet.Cells[1, 1].Style.Borders.BottomLineColor.ToArgb());
			Assert.Equal(TypeOfFillPattern.Solid, sheet.Cells[1, 2].Style.PatternFillStyle);
			Assert.Equal(TypeOfHAlignment.Right, sheet.Cells[1, 3].Style.HorizontalAlignment);
			Assert.True(sheet.Cells[3, 1].IsMerged);
			Assert.False(sheet.Cells[3, 2].IsMerged);
		}

		[Fact]
		public void RangeIndexersAndMoveCellReachTheRightCells()
		{
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Data");
			sheet.Cells[20000, 1].Value = "deep";
			Assert.Equal("deep", sheet.Columns[1].Cells[20000].Value);
			// A row view is indexed by column, and column 20000 is out of range, so the access
			// throws; any exception type is accepted.
			Assert.ThrowsAny<Exception>(() => sheet.Rows[0].Cells[20000]);
			sheet.Cells[0, 0].Value = "a";
			// Assigning into the column view gives row 3 of column 1 the value of A1, and the
			// empty (1, 3) shows that the view index is a row.
			sheet.Columns[1].Cells[3] = sheet.Cells[0, 0];
			Assert.Equal("a", sheet.Cells[3, 1].Value);
			Assert.Null(sheet.Cells[1, 3].Value);
			// Moving a cell onto itself leaves its value in place instead of clearing it.
			sheet.Cells.MoveCell(0, 0, 0, 0);
			Assert.Equal("a", sheet.Cells[0, 0].Value);
		}

		[Fact]
		public void RowsAndColumnsAreInsertedRemovedMovedAndSized()
		{
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Data");
			sheet.Cells[0, 0].Value = "a";
			sheet.Cells[1, 0].Value = "b";
			sheet.Cells[3, 2].Value = "c";
			// Inserting at row 0 pushes every stored row down by one, including the sparse row 3,
			// which becomes row 4 and leaves row 3 empty.
			sheet.Rows.Insert(0);
			Assert.Equal("a", sheet.Cells[1, 0].Value);
			Assert.Equal("c", sheet.Cells[4, 2].Value);
			Assert.Null(sheet.Cells[3, 2].Value);
			sheet.Columns.Insert(1);
			Assert.Equal("c", sheet.Cells[4, 3].Value);
			sheet.Columns.Remove(1);
			// After the column insert and removal cancel out, removing row 1 deletes "a", so "b"
			// rises from row 2 to row 1.
			sheet.Rows.Remove(1);
			Assert.Equal("b", sheet.Cells[1, 0].Value);
			sheet.Columns.Insert(0);
			Assert.Equal("b", sheet.Cells[1, 1].Value);
			sheet.Columns.Remove(0);
			Assert.Equal("b", sheet.Cells[1, 0].Value);
			// MoveRow(1, 3) places the row at position 3; only the moved row is asserted.
			sheet.Rows.MoveRow(1, 3);
			Assert.Equal("b", sheet.Cells[3, 0].Value);

			sheet.Rows[0].Height = 30;
			sheet.Rows[2].Hidden = true;
			sheet.Columns[2].Hidden = true;
			Assert.Equal(30, sheet.Rows[0].Height);
			Assert.True(sheet.Rows[2].Hidden);
			Assert.True(sheet.Columns[2].Hidden);

			sheet.Cells[5, 1].Value = "x";
			// Autofit sizes the column from its contents, so longer text must give a greater
			// width; exact widths are not asserted.
			sheet.Columns[1].Autofit();
			int narrow = sheet.Columns[1].Width;
			sheet.Cells[5, 1].Value = "a much longer piece of text";
			sheet.Columns[1].Autofit();
			Assert.True(sheet.Columns[1].Width > narrow);
		}

		[Fact]
		public void RowsAndColumnsMoveTowardLowerIndexesAndKeepWidthsAndMergedAreas()
		{
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Data");
			sheet.Cells[0, 0].Value = "a";
			sheet.Cells[1, 0].Value = "b";
			sheet.Cells[2, 0].Value = "c";
			// Moving row 2 to index 0 shifts rows 0 and 1 down by one, giving c, a, b; MoveColumn
			// below does the same across columns.
			sheet.Rows.MoveRow(2, 0);
			Assert.Equal(new object[] { "c", "a", "b" }, new[] { sheet.Cells[0, 0].Value, sheet.Cells[1, 0].Value, sheet.Cells[2, 0].Value });
			sheet.Cells[5, 0].Value = "d";
			sheet.Cells[5, 1].Value = "e";
			sheet.Cells[5, 2].Value = "f";
			sheet.Columns.MoveColumn(2, 0);
			Assert.Equal(new object[] { "f", "d", "e" }, new[] { sheet.Cells[5, 0].Value, sheet.Cells[5, 1].Value, sheet.Cells[5, 2].Value });

			sheet.Columns[4].Width = 100;
			sheet.Columns[5].Width = 200;
			sheet.Columns[6].Width = 300;
			// Widths follow their columns when column 4 is removed: 200 moves from 5 to 4, and 300
			// moves from 6 to 5.
			sheet.Columns.Remove(4);
			Assert.Equal(new[] { 200, 300 }, new[] { sheet.Columns[4].Width, sheet.Columns[5].Width });

			// Rows 0, 1, 2 and 5 are stored, so the area's rows are not at positions 8 and 9.
			sheet.Cells[8, 0, 9, 1].IsMerged = true;
			// Inserting at row 7 shifts the merged area from rows 8..9 to 9..10, so row 10 is
			// merged and row 8 no longer is.
			sheet.Rows.Insert(7);
			Assert.True(sheet.Cells[10, 1].IsMerged);
			Assert.False(sheet.Cells[8, 0].IsMerged);
		}

		[Fact]
		public void DataSetTablesBecomeSheetsAndBack()
		{
			DataTable table = new DataTable("People");
			table.Columns.Add("Name");
			// Name has no type given and Age is typed double, so the read-back Age value compares
			// equal to 42.0.
			table.Columns.Add("Age", typeof(double));
			table.Rows.Add("Ann", 31.0);
			table.Rows.Add("Bob", 42.0);
			DataSet input = new DataSet();
			input.Tables.Add(table);

			ExcelWorkbook workbook = new ExcelWorkbook();
			// Each table becomes a sheet named after it, with column names in row 0 and data
			// below, so "Bob" lands in row 2.
			workbook.ReadFromDataSet(input);
			Assert.Equal("Name", workbook.Worksheets["People"].Cells[0, 0].Value);
			Assert.Equal("Bob", workbook.Worksheets["People"].Cells[2, 0].Value);

			// WriteToDataSet turns row 0 back into column names, so two data rows come back, not
			// three.
			DataTable output = workbook.WriteToDataSet().Tables["People"];
			Assert.Equal(new[] { "Name", "Age" }, new[] { output.Columns[0].ColumnName, output.Columns[1].ColumnName });
			Assert.Equal(2, output.Rows.Count);
			Assert.Equal(42.0, output.Rows[1]["Age"]);
		}

		[Fact]
		public void CsvIsWrittenAndReadWithAnotherDelimiterAndEncoding()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Csv");
			// The value contains the comma used as the delimiter, so reading it back as one cell
			// checks that the delimiter inside a value survives.
			sheet.Cells[0, 0].Value = "a,b";
			sheet.Cells[0, 1].Value = 3.5;
			sheet.Cells[1, 0].Value = "Grüße";
			workbook.Options.CsvDelimiter = ',';
			workbook.Options.CsvCharacterEncoding = Encoding.UTF8;

			// WriteCSV takes the delimiter and encoding from Options and returns a stream that is
			// passed straight to ReadCSV; the count check shows writing adds no sheet.
			MemoryStream csv = workbook.WriteCSV();
			Assert.Equal(1, workbook.Worksheets.Count);
			ExcelWorksheet read = ExcelWorkbook.ReadCSV(csv, ',', Encoding.UTF8).Worksheets[0];
			Assert.Equal("a,b", read.Cells[0, 0].Value);
			Assert.Equal(3.5, read.Cells[0, 1].Value);
			Assert.Equal("Grüße", read.Cells[1, 0].Value);
		}

		[Fact]
		public void ReadingCsvStopsAtTheTrialRowLimit()
		{
			StringBuilder text = new StringBuilder();
			// Seventy lines with a ';' delimiter are supplied, and the assertion shows only the
			// first 64 become rows.
			for (int i = 0; i < 70; i++)
				text.Append("row" + i + ";1\n");
			MemoryStream csv = new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
			ExcelWorksheet read = ExcelWorkbook.ReadCSV(csv, ';', Encoding.UTF8).Worksheets[0];
			Assert.Equal(64, read.Rows.Count);
		}
	}
}
