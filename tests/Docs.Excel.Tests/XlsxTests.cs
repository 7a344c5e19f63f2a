/*
 * Checks the XLSX writer and reader. It covers a full round trip through file and stream, cell
 * forms written by other programs, sample files from another spreadsheet application under Files,
 * rich text, pictures, style parsing with optional attributes, equality of style objects, and
 * failure messages for broken input. Several tests rebuild a generated package with SharpZipLib:
 * they copy every entry, edit one XML part, then rewind the stream before ReadXLSX. WithStyles is
 * the shared helper for edits to xl/styles.xml and is also used by XlsTests. A workbook written
 * here reads back with an extra "Trial Version" sheet, while the sample files read back with only
 * their own sheets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class XlsxTests
	{
		[Fact]
		public void XlsxWrittenToFileAndStreamIsReadBack()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			// IsCompressed set to false makes every zip entry Stored, which the entry loop below
			// asserts.
			workbook.Options.IsCompressed = false;
			ExcelWorksheet sheet = workbook.Worksheets.Add("Data");
			workbook.Worksheets.Add("Other");
			// Characters that XML must escape check escaping on write and unescaping on read.
			sheet.Cells[0, 0].Value = "a & <b>";
			sheet.Cells[0, 1].Value = 12.5;
			sheet.Cells[0, 2].Value = true;
			sheet.Cells[0, 3].Value = new DateTime(2020, 5, 17);
			sheet.Cells[1, 0].Value = "bold";
			sheet.Cells[1, 0].Style.Font.Bold = true;
			sheet.Cells[1, 0].Style.Font.Size = 14;
			sheet.Cells[1, 1].Value = 1234.567;
			sheet.Cells[1, 1].Style.StringFormat = "#,##0.00";
			sheet.Cells[1, 2].SetBordersStyles(TypeOfMultipleBorders.Outside, TypeOfBorderLine.Thin, Color.Red);
			sheet.Cells[1, 3].SetFillColorOfCell(Color.Yellow, Color.Black, TypeOfFillPattern.Solid);
			// A gradient fill; the read side checks both the pattern kind and that Blue comes back
			// as the background colour.
			sheet.Cells[1, 4].SetFillColorOfCell(Color.Blue, Color.White, TypeOfFillPattern.GradientHorizontal);
			sheet.Cells[2, 0, 3, 1].IsMerged = true;
			sheet.Rows[4].Height = 30;
			sheet.Rows[5].Hidden = true;
			sheet.Cells[5, 0].Value = "hidden";
			sheet.Columns[1].Width = 120;
			sheet.Columns[6].Hidden = true;
			// An external link with a tooltip, followed by an in-workbook link to another sheet;
			// both texts must come back unchanged.
			sheet.Cells[6, 0].Hyperlink.Link = "http://example.com/";
			sheet.Cells[6, 0].Hyperlink.Tooltip = "tip";
			sheet.Cells[7, 0].Hyperlink.Link = "Other!B2";
			sheet.Cells[8, 0].Value = 5.0;
			sheet.Cells[8, 0].DefinedName = "five";
			// The formula joins two strings containing & and <, exercising escaping of formula
			// text; the value read back is the joined result "a&<b".
			sheet.Cells[8, 1].Value = "=\"a&\"&\"<b\"";
			sheet.ViewOptions.PrintArea.SetPrintArea(0, 0, 8, 4);
			sheet.HorizontalPageBreaks.Add(10);
			sheet.VerticalPageBreaks.Add(3);
			// An ampersand in the header text checks escaping of header and footer XML.
			sheet.Header.DefaultString = "Head & more";
			// Only the first-page footer is set, so it must be kept apart from the default footer.
			sheet.Footer.FirstPageString = "first";
			sheet.ViewOptions.Panes.FrozenRow = 1;
			sheet.ViewOptions.Panes.FrozenColumn = 1;
			sheet.ViewOptions.Zoom = 150;
			sheet.ViewOptions.ShowGridLines = false;
			sheet.ViewOptions.RightToLeft = true;
			sheet.ViewOptions.Orientation = WorksheetOrientation.Landscape;
			sheet._ProtectedSheet.IsProtected = true;
			// Protection with only FormatCells allowed; the read side checks that FormatRows stays
			// false.
			sheet._ProtectedSheet.FormatCells = true;

			string path = Path.GetTempFileName();
			workbook.WriteXLSX(path);
			// The same workbook is written to a file and to a stream so that both ReadXLSX
			// overloads can be checked against the same assertions.
			MemoryStream stream = workbook.WriteXLSX();
			using (ZipFile zip = new ZipFile(path))
			{
				foreach (ZipEntry entry in zip)
				{
					// Loading each .xml and .rels entry into an XmlDocument throws on malformed
					// XML, so every part is checked for well-formedness.
					if (entry.Name.EndsWith(".xml") || entry.Name.EndsWith(".rels"))
						new XmlDocument().Load(zip.GetInputStream(entry));
					Assert.Equal(ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored, entry.CompressionMethod);
				}
			}

			// Both reads run through the same assertions, so the path and stream readers must
			// agree.
			foreach (ExcelWorkbook read in new[] { ExcelWorkbook.ReadXLSX(path), ExcelWorkbook.ReadXLSX(stream) })
			{
				Assert.Equal(new[] { "Data", "Other", "Trial Version" }, read.Worksheets.Names);
				ExcelWorksheet s = read.Worksheets[0];
				Assert.Equal("a & <b>", s.Cells[0, 0].Value);
				Assert.Equal(12.5, s.Cells[0, 1].Value);
				Assert.Equal(true, s.Cells[0, 2].Value);
				Assert.Equal(new DateTime(2020, 5, 17), s.Cells[0, 3].Value);
				Assert.True(s.Cells[1, 0].Style.Font.Bold);
				Assert.Equal(14, s.Cells[1, 0].Style.Font.Size);
				Assert.Equal(1234.567.ToString("#,##0.00"), s.Cells[1, 1].ValueWithFormat());
				Assert.Equal(TypeOfBorderLine.Thin, s.Cells[1, 2].Style.Borders.LeftLineStyle);
				Assert.Equal(Color.Red.ToArgb(), s.Cells[1, 2].Style.Borders.BottomLineColor.ToArgb());
				Assert.Equal(TypeOfFillPattern.Solid, s.Cells[1, 3].Style.PatternFillStyle);
				Assert.Equal(TypeOfFillPattern.GradientHorizontal, s.Cells[1, 4].Style.PatternFillStyle);
				Assert.Equal(Color.Blue.ToArgb(), s.Cells[1, 4].Style.BackgroundColor.ToArgb());
				Assert.True(s.Cells[3, 1].IsMerged);
				Assert.Equal(30, s.Rows[4].Height);
				Assert.True(s.Rows[5].Hidden);
				Assert.Equal(120, s.Columns[1].Width);
				Assert.True(s.Columns[6].Hidden);
				Assert.Equal("http://example.com/", s.Cells[6, 0].Hyperlink.Link);
				Assert.Equal("tip", s.Cells[6, 0].Hyperlink.Tooltip);
				Assert.Equal("Other!B2", s.Cells[7, 0].Hyperlink.Link);
				Assert.Equal(5.0, read.GetCellByName("five").Value);
				Assert.Equal("a&<b", s.Cells[8, 1].Value);
				int top, left, bottom, right;
				s.ViewOptions.PrintArea.GetPrintArea(out top, out left, out bottom, out right);
				Assert.Equal(new[] { 0, 0, 8, 4 }, new[] { top, left, bottom, right });
				Assert.Equal(10, s.HorizontalPageBreaks[0].Row);
				Assert.Equal(3, s.VerticalPageBreaks[0].Column);
				Assert.Equal("Head & more", s.Header.DefaultString);
				Assert.Equal("first", s.Footer.FirstPageString);
				// One frozen row and one frozen column read back as a frozen pane whose top-left
				// visible cell is B2.
				Assert.True(s.ViewOptions.Panes.IsFrozenPane);
				Assert.Equal("B2", s.ViewOptions.Panes.TopLeftCell);
				Assert.Equal(150, s.ViewOptions.Zoom);
				Assert.False(s.ViewOptions.ShowGridLines);
				Assert.True(s.ViewOptions.RightToLeft);
				Assert.Equal(WorksheetOrientation.Landscape, s.ViewOptions.Orientation);
				Assert.True(s._ProtectedSheet.IsProtected);
				Assert.True(s._ProtectedSheet.FormatCells);
				Assert.False(s._ProtectedSheet.FormatRows);
			}
			File.Delete(path);
		}

		[Fact]
		public async Task XlsxCellsOfOtherWritersAreReadAndWrittenBack()
		{
			// An inline string, an error value, the text result of a formula the parser lacks and
			// a shared formula over all 256 columns take the place of the written sheet's cells.
			string rows = "<sheetData><row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>in &amp; line</t></is></c>"
				+ "<c r=\"B1\" t=\"e\"><v>#DIV/0!</v></c><c r=\"C1\" t=\"str\"><f>IFERROR(B1,\"none\")</f><v>none</v></c></row>"
				+ "<row r=\"2\"><c r=\"A2\"><f t=\"shared\" ref=\"A2:IV2\" si=\"0\">$A$3*2</f><v>6</v></c>"
				+ "<c r=\"IV2\"><f t=\"shared\" si=\"0\"/><v>6</v></c></row><row r=\"3\"><c r=\"A3\"><v>3</v></c></row></sheetData>";
			ExcelWorkbook workbook = new ExcelWorkbook();
			// The sheet's own A1 value is discarded, because its sheetData is replaced wholesale
			// by the rows above.
			workbook.Worksheets.Add("Other").Cells[0, 0].Value = 1.0;
			MemoryStream edited = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(edited);
			using (ZipFile zip = new ZipFile(workbook.WriteXLSX()))
				foreach (ZipEntry entry in zip)
				{
					// Each entry is copied under the same name, and only sheet1.xml is changed.
					output.PutNextEntry(new ZipEntry(entry.Name));
					string part = new StreamReader(zip.GetInputStream(entry)).ReadToEnd();
					if (entry.Name == "xl/worksheets/sheet1.xml")
						part = Regex.Replace(part, "<sheetData.*</sheetData>", rows, RegexOptions.Singleline);
					byte[] bytes = Encoding.UTF8.GetBytes(part);
					output.Write(bytes, 0, bytes.Length);
				}
			// Finish completes the zip so it can be read, and the position is reset to 0 before
			// reading.
			output.Finish();
			edited.Position = 0;

			// Run apart, so that a read that never ends fails the test.
			Task<ExcelWorkbook> reading = Task.Run(() => ExcelWorkbook.ReadXLSX(edited));
			// WhenAny returns whichever task ends first; if the 30-second delay wins, Assert.Same
			// fails instead of the test hanging.
			Assert.Same(reading, await Task.WhenAny(reading, Task.Delay(30000)));
			ExcelWorkbook first = await reading;
			// The read workbook is also written and read again, so each value must survive both
			// the reader and the writer.
			foreach (ExcelWorkbook read in new[] { first, ExcelWorkbook.ReadXLSX(first.WriteXLSX()) })
			{
				ExcelWorksheet s = read.Worksheets[0];
				Assert.Equal("in & line", s.Cells[0, 0].Value);
				Assert.Equal("#DIV/0!", s.Cells[0, 1].Value);
				Assert.Equal("none", s.Cells[0, 2].Value);
				// IV2 holds only a reference to shared formula 0, so its text comes from A2's
				// formula; $A$3 is absolute and stays unchanged in column 255, and 6.0 is the
				// stored result.
				Assert.Equal("=$A$3*2", s.Cells[1, 255].FormulaString);
				Assert.Equal(6.0, s.Cells[1, 255].Value);
			}
		}

		[Fact]
		public void XlsxWrittenByLibreOfficeIsRead()
		{
			// Files/libreoffice.xlsx was written by LibreOffice Calc, whose boolean attributes are
			// "true"/"false"; the copy adds a folder entry as some zip tools do.
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "libreoffice.xlsx");
			MemoryStream withFolder = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(withFolder);
			// The copy starts with a folder entry before the real entries, and the second read
			// shows the reader skips it.
			output.PutNextEntry(new ZipEntry("xl/"));
			using (ZipFile zip = new ZipFile(path))
				foreach (ZipEntry entry in zip)
				{
					output.PutNextEntry(new ZipEntry(entry.Name));
					// Entries are copied byte for byte, so only the added folder entry differs
					// from the original file.
					zip.GetInputStream(entry).CopyTo(output);
				}
			output.Finish();
			withFolder.Position = 0;

			foreach (ExcelWorkbook read in new[] { ExcelWorkbook.ReadXLSX(path), ExcelWorkbook.ReadXLSX(withFolder) })
			{
				// Only the file's own two sheets are read; no trial sheet appears for this file.
				Assert.Equal(new[] { "Data", "Two" }, read.Worksheets.Names);
				ExcelWorksheet s = read.Worksheets[0];
				Assert.Equal("Name", s.Cells[0, 0].Value);
				Assert.Equal(12.5, s.Cells[0, 1].Value);
				Assert.Equal(new DateTime(2020, 5, 17), s.Cells[0, 2].Value);
				Assert.Equal("=B1*2", s.Cells[0, 3].FormulaString);
				Assert.Equal(25.0, s.Cells[0, 3].Value);
				Assert.True(s.Cells[1, 0].Style.Font.Bold);
				Assert.Equal(TypeOfBorderLine.Thin, s.Cells[1, 1].Style.Borders.LeftLineStyle);
				Assert.Equal(Color.Red.ToArgb(), s.Cells[1, 1].Style.Borders.LeftLineColor.ToArgb());
				Assert.Equal(TypeOfFillPattern.Solid, s.Cells[1, 2].Style.PatternFillStyle);
				Assert.Equal(Color.Yellow.ToArgb(), s.Cells[1, 2].Style.BackgroundColor.ToArgb());
				Assert.True(s.Cells[2, 1].IsMerged);
				Assert.Equal("http://example.com/", s.Cells[2, 2].Hyperlink.Link);
				Assert.Equal(38, s.Rows[1].Height);
				Assert.True(s.Rows[3].Hidden);
				Assert.False(s.Rows[4].Hidden);
				Assert.Equal(120, s.Columns[0].Width);
				Assert.True(s.Columns[3].Hidden);
				Assert.Equal(true, s.Cells[4, 1].Value);
				Assert.True(s.Cells[4, 2].Style.WrapText);
				Assert.True(s.ViewOptions.ShowGridLines);
				Assert.True(s._ProtectedSheet.IsProtected);
				// Objects reads as false even though the sheet is protected, so each protection
				// flag is read separately.
				Assert.False(s._ProtectedSheet.Objects);
				Assert.Equal(7.0, read.Worksheets[1].Cells[0, 0].Value);
			}
		}

		[Fact]
		public void RichTextSharedStringIsReadWithItsTextAndRuns()
		{
			// Files/rich-text.xlsx was written by LibreOffice Calc; A1 is a shared string of four runs.
			ExcelCell cell = ExcelWorkbook.ReadXLSX(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "rich-text.xlsx")).Worksheets[0].Cells[0, 0];
			// Value joins the text of all runs into one string, while RichString keeps the four
			// runs with their own fonts.
			Assert.Equal("plain bold red and big italic", cell.Value);
			Assert.Equal(4, cell.RichString.Count);
			Assert.Equal("bold red", cell.RichString[1].Text);
			Assert.Equal(Color.Red.ToArgb(), cell.RichString[1].Font.Color.ToArgb());
			Assert.Equal(16, cell.RichString[3].Font.Size);
		}

		[Fact]
		public void PicturesAreWrittenAndReadBackWithImageAndAnchor()
		{
			string png = Path.GetTempFileName();
			using (Bitmap bitmap = new Bitmap(200, 100))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.Clear(Color.Orange);
				// The PNG is 200 by 100, and the size assertion below checks that this size
				// survives the round trip.
				bitmap.Save(png, ImageFormat.Png);
			}
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Pictures");
			sheet.Cells[0, 0].Value = "x";
			// Three adds and two removals: RemoveAt by position and Remove by Id each return true
			// and leave one picture.
			sheet.Pictures.Add(png);
			sheet.Pictures.Add(png);
			Assert.True(sheet.Pictures.RemoveAt(1));
			sheet.Pictures.Add(png);
			Assert.True(sheet.Pictures.Remove(sheet.Pictures[1].Id));
			Assert.Equal(1, sheet.Pictures.Count);
			// SetPosition's four numbers come back as Anchor.From row and column and Anchor.To row
			// and column, in that order.
			sheet.Pictures[0].SetPosition(1, 2, 6, 5);
			// Ampersand, quotes and angle bracket in the name check XML escaping of the picture
			// name.
			sheet.Pictures[0].Name = "Tom & \"Jerry\" <1>";

			ExcelPictureCollection read = ExcelWorkbook.ReadXLSX(workbook.WriteXLSX()).Worksheets[0].Pictures;
			Assert.Equal(1, read.Count);
			Assert.Equal("Tom & \"Jerry\" <1>", read[0].Name);
			Assert.Equal(new Size(200, 100), read[0].Image.Size);
			Assert.Equal(new[] { 1, 2, 6, 5 }, new[] { read[0].Anchor.From.Row, read[0].Anchor.From.Column, read[0].Anchor.To.Row, read[0].Anchor.To.Column });
			File.Delete(png);
		}

		/// <summary>
		/// Writes the workbook as XLSX and replaces each pair of texts (from, to) in xl/styles.xml.
		/// </summary>
		internal static MemoryStream WithStyles(ExcelWorkbook workbook, params string[] fromTo)
		{
			MemoryStream result = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(result);
			using (ZipFile zip = new ZipFile(workbook.WriteXLSX()))
				foreach (ZipEntry entry in zip)
				{
					// Every entry is read as text and written back under the same name.
					string text = new StreamReader(zip.GetInputStream(entry)).ReadToEnd();
					// The loop runs only for xl/styles.xml. Pairs are applied in order, each From
					// text must be present, and Replace changes every occurrence.
					for (int i = 0; entry.Name == "xl/styles.xml" && i < fromTo.Length; i += 2)
					{
						Assert.Contains(fromTo[i], text);
						text = text.Replace(fromTo[i], fromTo[i + 1]);
					}
					output.PutNextEntry(new ZipEntry(entry.Name));
					// UTF8Encoding(false) writes no byte order mark, so each rewritten part starts
					// directly with its XML.
					byte[] bytes = new System.Text.UTF8Encoding(false).GetBytes(text);
					output.Write(bytes, 0, bytes.Length);
				}
			output.Finish();
			// The stream is rewound so the caller can pass it straight to ReadXLSX.
			result.Position = 0;
			return result;
		}

		[Fact]
		public void StylesWithOptionalAttributesAndIndexedColourAreRead()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Styles");
			sheet.Cells[0, 0].Value = 1.5;
			sheet.Cells[0, 0].Style.Font.Color = Color.Red;
			sheet.Cells[0, 0].Style.StringFormat = "0.00;-0.00;0.00;@";
			sheet.Cells[0, 1].SetFillColorOfCell(Color.Yellow, Color.Black, TypeOfFillPattern.Solid);
			sheet.Cells[0, 2].SetFillColorOfCell(Color.Blue, Color.White, TypeOfFillPattern.GradientHorizontal);
			// Setting a numeric format string makes the cell's data format Numerical.
			Assert.Equal(TypeOfCellDataFormat.Numerical, sheet.Cells[0, 0].Style.CellDataFormat);

			// The edits drop the numFmts count, replace the red rgb colour with indexed colour 3,
			// strip patternType from the solid fill and add a type to the gradient fill.
			ExcelWorksheet read = ExcelWorkbook.ReadXLSX(WithStyles(workbook,
				"<numFmts count=\"1\" >", "<numFmts>",
				"<color rgb=\"FFFF0000\" />", "<color indexed=\"3\" />",
				"<patternFill patternType=\"solid\" >", "<patternFill>",
				"<gradientFill ", "<gradientFill type=\"linear\" ")).Worksheets[0];
			Assert.Equal("0.00;-0.00;0.00;@", read.Cells[0, 0].Style.StringFormat);
			// The assertions show indexed colour 3 reads as Lime, and a patternFill without
			// patternType reads as None.
			Assert.Equal(Color.Lime.ToArgb(), read.Cells[0, 0].Style.Font.Color.ToArgb());
			Assert.Equal(TypeOfFillPattern.None, read.Cells[0, 1].Style.PatternFillStyle);
			Assert.Equal(TypeOfFillPattern.GradientHorizontal, read.Cells[0, 2].Style.PatternFillStyle);
		}

		[Fact]
		public void EqualFontsHashAlikeAndBordersAreNotEqualToNull()
		{
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Keys");
			// Default fonts from two different cells are found in a HashSet, so equal fonts
			// produce equal hash codes; Borders.Equals(null) returns false.
			Assert.Contains(sheet.Cells[0, 1].Style.Font, new HashSet<ExcelCellFont> { sheet.Cells[0, 0].Style.Font });
			Assert.False(sheet.Cells[0, 0].Style.Borders.Equals(null));
		}

		[Fact]
		public void PicturesOfSeveralImagesKeepTheirOwnImage()
		{
			// The images differ in one dot only, so their JPEG encodings are of the same length.
			string[] png = new string[3];
			ExcelWorksheet sheet = new ExcelWorkbook().Worksheets.Add("Pictures");
			for (int i = 0; i < 3; i++)
			{
				png[i] = Path.GetTempFileName();
				using (Bitmap bitmap = new Bitmap(200, 100))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
						graphics.Clear(Color.White);
					// Each image gets one black dot at a different x, 10, 18 or 26.
					bitmap.SetPixel(10 + 8 * i, 5, Color.Black);
					bitmap.Save(png[i], ImageFormat.Png);
				}
				sheet.Pictures.Add(png[i]);
			}
			// Adding a file already in use reuses the same Image object, as Assert.Same shows.
			sheet.Pictures.Add(png[1]);
			Assert.Same(sheet.Pictures[1].Image, sheet.Pictures[3].Image);
			// Removing the last user of the second image moves the third image down for the
			// picture before it.
			Image third = sheet.Pictures[2].Image;
			// After RemoveAt(1) the order is image 0, image 2, image 1; RemoveAt(2) drops the last
			// user of image 1, and picture 1 must still hold the third image.
			Assert.True(sheet.Pictures.RemoveAt(1));
			Assert.True(sheet.Pictures.RemoveAt(2));
			Assert.Same(third, sheet.Pictures[1].Image);
			foreach (string file in png)
				File.Delete(file);
		}

		[Fact]
		public void ReadXlsxOfZipWithoutContentTypesOrOfNoZipFails()
		{
			MemoryStream zip = new MemoryStream();
			ZipOutputStream output = new ZipOutputStream(zip);
			// The zip holds only xl/workbook.xml with a few bytes and no [Content_Types].xml.
			output.PutNextEntry(new ZipEntry("xl/workbook.xml"));
			output.Write(new byte[] { 60, 97, 47, 62 }, 0, 4);
			output.Finish();
			zip.Position = 0;
			// A missing [Content_Types].xml raises a plain Exception, matched by exact type and
			// message.
			Assert.Equal("Not found [Content_Types].xml", Assert.Throws<Exception>(() => ExcelWorkbook.ReadXLSX(zip)).Message);

			string path = Path.GetTempFileName();
			// An empty temp file gives the same ArgumentException message as the XLS reader.
			Assert.Equal("The file is empty.", Assert.Throws<ArgumentException>(() => ExcelWorkbook.ReadXLSX(path)).Message);
			File.WriteAllText(path, "no zip at all");
			// A text file that is no zip fails inside the zip library; ThrowsAny also accepts
			// subclasses of ZipException.
			Assert.ThrowsAny<ZipException>(() => ExcelWorkbook.ReadXLSX(path));
			File.Delete(path);
		}
	}
}
