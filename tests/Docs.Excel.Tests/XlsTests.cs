/*
 * Round-trips workbooks through the binary XLS writer and reader, by file path and by the
 * MemoryStream overloads. It checks that values, styles, rich text, merges, row and column sizes,
 * hyperlinks, defined names, print settings, panes and protection come back. A written file gains
 * a "Trial Version" sheet after the user's sheets, but reading keeps only the first three sheets.
 * One test sends an XLSX read through WriteXLS to check alignment values that only a read file
 * carries. The last test scans the raw bytes for a SUPBOOK record and checks that its sheet count
 * follows a sheet insertion.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class XlsTests
	{
		[Fact]
		public void WorkbookSurvivesWriteXlsAndReadXls()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			// A non-ASCII sheet name and mixed-script text check that names and strings keep every
			// character.
			ExcelWorksheet sheet = workbook.Worksheets.Add("Données");
			workbook.Worksheets.Add("Second").Cells[0, 0].Value = "two";
			// The string has 10001 characters with one non-ASCII character in the middle, long
			// enough that it must span more than one XLS record and still read back whole.
			string longText = new string('x', 5000) + "ü" + new string('y', 5000);
			sheet.Cells[0, 0].Value = "Grüße – Привет 日本";
			sheet.Cells[0, 1].Value = 1234.567;
			sheet.Cells[0, 1].Style.StringFormat = "#,##0.00";
			sheet.Cells[0, 2].Value = new DateTime(2024, 3, 5);
			sheet.Cells[0, 3].Value = true;
			sheet.Cells[1, 0].Value = longText;
			sheet.Cells[2, 0].Value = "bold";
			sheet.Cells[2, 0].Style.Font.Bold = true;
			sheet.Cells[2, 0].Style.Font.Size = 16;
			sheet.Cells[2, 1].SetBordersStyles(TypeOfMultipleBorders.Outside, TypeOfBorderLine.Thin, Color.Red);
			sheet.Cells[2, 2].SetFillColorOfCell(Color.Yellow, Color.Black, TypeOfFillPattern.Solid);
			// Two runs with different fonts; the read side checks the count, the second run's text
			// and bold flag, and the first run's colour.
			List<RichTextRun> runs = new List<RichTextRun>();
			runs.Add(new RichTextRun("red ", new ExcelCellFont("Arial", 12, Color.Red), 0));
			runs.Add(new RichTextRun("bold", new ExcelCellFont("Arial", 14, Color.Blue, true, false, false, TypeOfScript.None, TypeOfUnderline.None), 0));
			sheet.Cells[2, 3].RichString = new RichTextString(runs, null);
			sheet.Cells[3, 0, 4, 1].IsMerged = true;
			sheet.Columns[5].Width = 120;
			sheet.Columns[6].Hidden = true;
			sheet.Columns[7].Width = 1000;
			sheet.Rows[6].Height = 600;
			sheet.Rows[7].Hidden = true;
			sheet.Cells[8, 0].Value = "link";
			// One external URL and one in-workbook Sheet!Cell reference, each read back as the
			// same text.
			sheet.Cells[8, 0].Hyperlink.Link = "http://example.com/";
			sheet.Cells[8, 1].Hyperlink.Link = "Second!A1";
			sheet.Cells[9, 0].Value = 7.0;
			sheet.Cells[9, 0].DefinedName = "seven";
			// SetPrintArea takes top, left, bottom and right, the same order GetPrintArea returns
			// through its out parameters.
			sheet.ViewOptions.PrintArea.SetPrintArea(0, 0, 9, 3);
			sheet.HorizontalPageBreaks.Add(5);
			sheet.VerticalPageBreaks.Add(3);
			sheet.Header.DefaultString = "&CHeader";
			sheet.Footer.DefaultString = "&RPage &P";
			sheet.ViewOptions.Panes.FrozenRow = 1;
			sheet.ViewOptions.Panes.FrozenColumn = 1;
			sheet.ViewOptions.Zoom = 150;
			sheet._ProtectedSheet.IsProtected = true;
			// Column 5's width is taken from the model after all settings, so the comparison uses
			// the width it reports rather than the 120 that was set; column 7 is compared with
			// 1000 directly.
			int width = sheet.Columns[5].Width;

			string path = Path.GetTempFileName();
			workbook.WriteXLS(path);
			// Writing leaves the in-memory sheet list unchanged; the trial sheet exists only in
			// the written file.
			Assert.Equal(new[] { "Données", "Second" }, workbook.Worksheets.Names);
			// The parameterless WriteXLS returns a stream that ReadXLS accepts directly, and the
			// second sheet's value survives that path.
			ExcelWorkbook fromStream = ExcelWorkbook.ReadXLS(workbook.WriteXLS());
			Assert.Equal("two", fromStream.Worksheets[1].Cells[0, 0].Value);

			ExcelWorkbook read = ExcelWorkbook.ReadXLS(path);
			// The file is deleted right after reading, so every later assertion works on the read
			// workbook alone.
			File.Delete(path);
			Assert.Equal(new[] { "Données", "Second", "Trial Version" }, read.Worksheets.Names);
			ExcelWorksheet back = read.Worksheets[0];
			Assert.Equal("Grüße – Привет 日本", back.Cells[0, 0].Value);
			Assert.Equal(1234.567.ToString("#,##0.00"), back.Cells[0, 1].ValueWithFormat());
			Assert.Equal(new DateTime(2024, 3, 5), back.Cells[0, 2].Value);
			Assert.Equal(true, back.Cells[0, 3].Value);
			Assert.Equal(longText, back.Cells[1, 0].Value);
			Assert.True(back.Cells[2, 0].Style.Font.Bold);
			Assert.Equal(16, back.Cells[2, 0].Style.Font.Size);
			Assert.Equal(TypeOfBorderLine.Thin, back.Cells[2, 1].Style.Borders.LeftLineStyle);
			Assert.Equal(Color.Red.ToArgb(), back.Cells[2, 1].Style.Borders.BottomLineColor.ToArgb());
			Assert.Equal(TypeOfFillPattern.Solid, back.Cells[2, 2].Style.PatternFillStyle);
			Assert.Equal(Color.Yellow.ToArgb(), back.Cells[2, 2].Style.BackgroundColor.ToArgb());
			RichTextString rich = back.Cells[2, 3].RichString;
			Assert.Equal(2, rich.Count);
			Assert.Equal("bold", rich[1].Text);
			Assert.True(rich[1].Font.Bold);
			Assert.Equal(Color.Red.ToArgb(), rich[0].Font.Color.ToArgb());
			Assert.True(back.Cells[4, 1].IsMerged);
			Assert.False(back.Cells[4, 2].IsMerged);
			Assert.Equal(width, back.Columns[5].Width);
			Assert.Equal(1000, back.Columns[7].Width);
			Assert.True(back.Columns[6].Hidden);
			Assert.Equal(600, back.Rows[6].Height);
			Assert.True(back.Rows[7].Hidden);
			Assert.Equal("http://example.com/", back.Cells[8, 0].Hyperlink.Link);
			Assert.Equal("Second!A1", back.Cells[8, 1].Hyperlink.Link);
			Assert.Equal(7.0, read.GetCellByName("seven").Value);
			int top, left, bottom, right;
			back.ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
			Assert.Equal(new[] { 0, 0, 9, 3 }, new[] { top, left, bottom, right });
			// Horizontal breaks are checked by row through HasRow, and vertical breaks only by
			// count.
			Assert.True(back.HorizontalPageBreaks.HasRow(5));
			Assert.Equal(1, back.VerticalPageBreaks.Count);
			Assert.Equal("&CHeader", back.Header.DefaultString);
			Assert.Equal("&RPage &P", back.Footer.DefaultString);
			Assert.Equal(1, back.ViewOptions.Panes.FrozenRow);
			Assert.Equal(1, back.ViewOptions.Panes.FrozenColumn);
			Assert.Equal(150, back.ViewOptions.Zoom);
			Assert.True(back._ProtectedSheet.IsProtected);
		}

		[Fact]
		public void IndentAndShrinkToFitSurviveWriteXls()
		{
			// Both come only from a read file; here an XLSX whose alignment sets them.
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Align");
			sheet.Cells[0, 0].Value = "indented";
			sheet.Cells[0, 0].Style.HorizontalAlignment = TypeOfHAlignment.Left;
			// WithStyles swaps the bare left alignment in the generated styles for one that sets
			// indent 2 and shrinkToFit, after asserting that the original text is present.
			ExcelWorkbook xlsx = ExcelWorkbook.ReadXLSX(XlsxTests.WithStyles(workbook,
				"<alignment horizontal=\"left\"/>", "<alignment horizontal=\"left\" indent=\"2\" shrinkToFit=\"1\"/>"));

			// The XLSX-read workbook is written to XLS and read again, so the assertions show that
			// the XLS writer carries both values.
			ExcelCellStyle back = ExcelWorkbook.ReadXLS(xlsx.WriteXLS()).Worksheets[0].Cells[0, 0].Style;
			Assert.Equal(2, back.Indent);
			Assert.Equal(1, back.BasicStyle._ShrinkToFit);
			Assert.Equal(TypeOfHAlignment.Left, back.HorizontalAlignment);
		}

		[Fact]
		public void FileWithMoreThanThreeSheetsReadsAsTheFirstThree()
		{
			// The written file holds the three sheets and the trial sheet after them.
			ExcelWorkbook workbook = new ExcelWorkbook();
			// The values are ints, but the read-back value is the double 3.0, so the XLS round
			// trip stores these numbers as doubles.
			for (int i = 1; i <= 3; i++)
				workbook.Worksheets.Add("S" + i).Cells[0, 0].Value = i;
			ExcelWorkbook read = ExcelWorkbook.ReadXLS(workbook.WriteXLS());
			// With three user sheets, the trial sheet written after them is the fourth sheet and
			// is dropped on reading.
			Assert.Equal(new[] { "S1", "S2", "S3" }, read.Worksheets.Names);
			Assert.Equal(3.0, read.Worksheets[2].Cells[0, 0].Value);
		}

		[Fact]
		public void ReadXlsReportsMissingEmptyAndForeignFiles()
		{
			string missing = Path.Combine(Path.GetTempPath(), "no-such-dir", "missing.xls");
			// A path inside a folder that does not exist gives an ArgumentException whose message
			// contains "doesn't exist".
			Assert.Contains("doesn't exist", Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadXLS(missing)).Message);
			// GetTempFileName creates an empty file, which triggers the empty-file message.
			string path = Path.GetTempFileName();
			Assert.Equal("The file is empty.", Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadXLS(path)).Message);
			// Two thousand bytes of text pass the empty check but lack the compound-file header,
			// so a plain Exception (exact type, because Assert.Throws requires it) carries the
			// header message.
			File.WriteAllText(path, new string('a', 2000));
			Assert.Equal("Invalid header identification number.", Assert.Throws<Exception>(() => ExcelWorkbook.ReadXLS(path)).Message);
			File.Delete(path);
		}

		[Fact]
		public void SingleCellPrintAreaOfTheSecondSheetIsReadBack()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			workbook.Worksheets.Add("First");
			// A one-cell area on the second sheet only, so the test checks both that the first
			// sheet stays without an area and that the area is tied to the right sheet.
			workbook.Worksheets.Add("Second").ViewOptions.PrintArea.SetPrintArea(2, 3, 2, 3);
			ExcelWorkbook read = ExcelWorkbook.ReadXLS(workbook.WriteXLS());
			Assert.False(read.Worksheets[0].ViewOptions.PrintArea.HasPrintArea);
			int top, left, bottom, right;
			read.Worksheets[1].ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
			Assert.Equal(new[] { 2, 3, 2, 3 }, new[] { top, left, bottom, right });
		}

		[Fact]
		public void InsertedSheetAddsOneToTheOwnWorkbookSupbook()
		{
			// Two references of the formula lie after the inserted sheet.
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet first = workbook.Worksheets.Add("S1");
			workbook.Worksheets.Add("S2");
			// The formula refers to both sheets; after the insert both references lie behind the
			// new sheet.
			first.Cells[0, 0].Value = "=S1!B1+S2!A1";
			// The count is read from the raw bytes before the insert as a baseline.
			int before = SupbookSheetCount(workbook.WriteXLS().ToArray());
			workbook.Worksheets.Insert(0, "New");
			Assert.Equal(before + 1, SupbookSheetCount(workbook.WriteXLS().ToArray()));
		}

		// The sheet count of the own-workbook SUPBOOK record: type 0x01AE, length 4, count, 0x0401.
		private static int SupbookSheetCount(byte[] xls)
		{
			// Scans from the first byte until the header and marker bytes match; bytes 4 and 5,
			// which hold the count, are left out of the comparison.
			int at = 0;
			while (!(xls[at] == 0xAE && xls[at + 1] == 1 && xls[at + 2] == 4 && xls[at + 3] == 0 && xls[at + 6] == 1 && xls[at + 7] == 4))
				at++;
			// Reads the two bytes between the length and the marker as a 16-bit count.
			return BitConverter.ToInt16(xls, at + 4);
		}
	}
}
