/*
 * Builds a one-sheet workbook and writes it as XLS, XLSX, CSV and HTML. The sheet holds text,
 * numbers, a SUM formula, a date and a merged, coloured note. It then reads the XLS, XLSX and CSV
 * files back and passes each to Print, which lists the first six rows and two columns of the first
 * sheet so the outputs can be compared. The HTML file is not read back; only its size is reported.
 */
using System;
using System.IO;
using System.Drawing;
using Docs.Excel;
using Docs.Excel.Converting;

namespace Example
{
	/// <summary>
	/// Builds a small workbook, writes it as XLS, XLSX, CSV and HTML into the folder named on the
	/// command line, reads each file back and prints what it read.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			// Without an argument the files go to "out" under the working directory;
			// CreateDirectory does nothing when the folder already exists.
			string folder = args.Length > 0 ? args[0] : "out";
			Directory.CreateDirectory(folder);

			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Sales");
			sheet.Cells[0, 0].Value = "Item";
			sheet.Cells[0, 1].Value = "Price";
			sheet.Cells[0, 0, 0, 1].Style.Font.Bold = true;
			sheet.Cells[1, 0].Value = "Tea";
			sheet.Cells[1, 1].Value = 3.5;
			sheet.Cells[2, 0].Value = "Cake";
			sheet.Cells[2, 1].Value = 4.25;
			sheet.Cells[3, 0].Value = "Total";
			// Cell indexes are zero-based, so B2:B3 covers the prices in rows 1 and 2.
			sheet.Cells[3, 1].Value = "=SUM(B2:B3)";
			sheet.Cells[3, 1].Style.StringFormat = "0.00";
			sheet.Cells[4, 0].Value = new DateTime(2026, 12, 13);
			// The merge spans row 5, columns 0 and 1; its value and fill are set on the top-left
			// cell.
			sheet.Cells[5, 0, 5, 1].IsMerged = true;
			sheet.Cells[5, 0].Value = "Merged note";
			sheet.Cells[5, 0].Style.BackgroundColor = Color.LightYellow;

			string xls = Path.Combine(folder, "example.xls");
			string xlsx = Path.Combine(folder, "example.xlsx");
			string csv = Path.Combine(folder, "example.csv");
			string html = Path.Combine(folder, "example.html");
			workbook.WriteXLS(xls);
			workbook.WriteXLSX(xlsx);
			workbook.WriteCSV(csv);
			// Only the first converted worksheet is saved, as its style block followed by its
			// table.
			File.WriteAllText(html, new ExcelToHtml(workbook).Worksheets[0].Html);

			Print("XLS", ExcelWorkbook.ReadXLS(xls));
			Print("XLSX", ExcelWorkbook.ReadXLSX(xlsx));
			Print("CSV", ExcelWorkbook.ReadCSV(csv));
			Console.WriteLine("HTML: " + new FileInfo(html).Length + " bytes in " + html);
		}

		static void Print(string format, ExcelWorkbook workbook)
		{
			ExcelWorksheet sheet = workbook.Worksheets[0];
			Console.WriteLine(format + ": sheets " + string.Join(", ", workbook.Worksheets.Names));
			// The bounds 6 and 2 match the cells filled in Main; a null value prints as empty
			// text.
			for (int row = 0; row < 6; row++)
			{
				string line = "  ";
				for (int column = 0; column < 2; column++)
					line += (sheet.Cells[row, column].Value ?? "") + (column == 0 ? " | " : "");
				if (sheet.Cells[row, 1].FormulaString != null && sheet.Cells[row, 1].FormulaString.Length > 0)
					line += "   (" + sheet.Cells[row, 1].FormulaString + ")";
				Console.WriteLine(line);
			}
		}
	}
}
