/*
 * Checks the formula engine through cell values: a formula string set as a cell's Value is parsed,
 * computed at once and recomputed when a cell it uses changes, and its RPN bytes print back
 * through FormulaParser.RPNToString. The tests also cover the rounding rules of the functions, the
 * shifting of references when rows, columns or sheets are inserted or removed, XLS and XLSX round
 * trips, shared formulas in read files, and the exception that each parse or evaluation error
 * raises.
 */
using System;
using System.IO;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class FormulaTests
	{
		/// <summary>
		/// Every test starts from A1:A3 holding 1, 2 and 3 on a sheet named Data.
		/// </summary>
		private static ExcelWorksheet NumbersSheet(ExcelWorkbook workbook)
		{
			ExcelWorksheet sheet = workbook.Worksheets.Add("Data");
			sheet.Cells[0, 0].Value = 1.0;
			sheet.Cells[1, 0].Value = 2.0;
			sheet.Cells[2, 0].Value = 3.0;
			return sheet;
		}

		[Fact]
		public void FormulasAreComputedAndReadBack()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = NumbersSheet(workbook);
			ExcelWorksheet other = workbook.Worksheets.Add("Other sheet");
			other.Cells["B2"].Value = 10.0;
			sheet.Cells[0, 0].DefinedName = "First";

			sheet.Cells["B1"].Value = "=SUM(A1:A3)*2";
			sheet.Cells["B2"].Value = "=IF(A3>=3,\"big\"&\" \"&A3,\"small\")";
			sheet.Cells["B3"].Value = "=MAX(A1,A2;5,A3)-'Other sheet'!B2+First";
			// With A1:A3 = 1, 2, 3, B1 is (1+2+3)*2 = 12, and B2 joins "big", a space and 3. B3 is
			// MAX(1,2,5,3) - 10 + First (A1 = 1) = -4, and commas and semicolons are both accepted
			// as argument separators.
			Assert.Equal(12.0, sheet.Cells["B1"].Value);
			Assert.Equal("big 3", sheet.Cells["B2"].Value);
			Assert.Equal(-4.0, sheet.Cells["B3"].Value);
			Assert.Equal("=SUM(A1:A3)*2", sheet.Cells["B1"].FormulaString);
			// NOT(1<2) gives the boolean false, not a number.
			sheet.Cells["C1"].Value = "=NOT(A1<2)";
			Assert.Equal(false, sheet.Cells["C1"].Value);

			byte[] rpn = sheet.Cells["B3"].RPN;
			// Printed back, every argument separator is a semicolon and there is no leading equals
			// sign.
			Assert.Equal("MAX(A1;A2;5;A3)-'Other sheet'!B2+First", FormulaParser.RPNToString(rpn, workbook));

			// The text "1" in A3 counts as the number 1, so B1 is recomputed to (1+2+1)*2 = 8.
			sheet.Cells[2, 0].Value = "1";
			Assert.Equal(8.0, sheet.Cells["B1"].Value);
			sheet.Cells[2, 0].Value = 2.5;
			// With A3 = 2.5, B2's test 2.5>=3 fails, and B1 becomes (1+2+2.5)*2 = 11.
			Assert.Equal("small", sheet.Cells["B2"].Value);
			Assert.Equal(11.0, sheet.Cells["B1"].Value);
		}

		[Fact]
		public void RoundingAndRemainderFunctionsGiveTheSpreadsheetResults()
		{
			ExcelWorksheet sheet = NumbersSheet(new ExcelWorkbook());
			Func<string, object> value = formula => { sheet.Cells["B1"].Value = formula; return sheet.Cells["B1"].Value; };
			// MOD takes the sign of the divisor: -7 mod 3 is 2, and 7 mod -3 is -2.
			Assert.Equal(2.0, value("=MOD(-7,3)"));
			Assert.Equal(-2.0, value("=MOD(7,-3)"));
			Assert.Equal(3.0, value("=ROUND(2.7,0)"));
			Assert.Equal(-8.0, value("=TRUNC(-8.9)"));
			Assert.Equal(1230.0, value("=TRUNC(1234,-1)"));
			Assert.Equal(51090942171709440000.0, value("=FACT(21)"));
			// ROUNDUP rounds away from zero, so -2.5 gives -3.
			Assert.Equal(-3.0, value("=ROUNDUP(-2.5,0)"));
			// In binary, 0.1+0.2 is slightly above 0.3 and 0.3/0.1 slightly below 3, yet the
			// results must be 0.3, not 0.4 or 0.2.
			Assert.Equal(0.3, (double)value("=ROUNDUP(0.1+0.2,1)"), 15);
			Assert.Equal(0.29, value("=ROUNDDOWN(0.29,2)"));
			Assert.Equal(0.3, (double)value("=FLOOR(0.3,0.1)"), 15);
			// FLOOR rounds toward minus infinity: -7 by a step of 3 gives -9.
			Assert.Equal(-9.0, value("=FLOOR(-7,3)"));
			// FIXED writes the decimal separator of the current culture.
			string point = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			Assert.Equal("0" + point + "50", value("=FIXED(0.5,2)"));
		}

		[Fact]
		public void TracePrecedentsListTheUsedCells()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = NumbersSheet(workbook);
			workbook.Worksheets.Add("Other").Cells["A1"].Value = 4.0;
			sheet.Cells["C1"].Value = "=A1+SUM(A2:A3)+Other!A1";
			ExcelCell[] used = sheet.Cells["C1"].GetTracePrecedents();
			// The range A2:A3 comes out as its two cells and the other sheet's cell follows, all
			// in formula order.
			Assert.Equal(new object[] { 1.0, 2.0, 3.0, 4.0 }, Array.ConvertAll(used, c => c.Value));
		}

		[Fact]
		public void InsertedAndRemovedRowsAndColumnsShiftReferences()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = NumbersSheet(workbook);
			sheet.Cells["B3"].Value = "=A1+SUM($A$2:A3)";
			// Inserting row index 1 and column index 0 moves the formula from B3 to C4 and shifts
			// relative and absolute references alike.
			sheet.Rows.Insert(1);
			sheet.Columns.Insert(0);
			Assert.Equal("=B1+SUM($B$3:B4)", sheet.Cells["C4"].FormulaString);
			sheet.Rows.Remove(1);
			sheet.Columns.Remove(0);
			Assert.Equal("=A1+SUM($A$2:A3)", sheet.Cells["B3"].FormulaString);
			// Removing the row of A1 drops the formula, so RPN is null; the moved cell B2 keeps
			// its last value, 1+2+3 = 6.
			sheet.Rows.Remove(0);
			Assert.Null(sheet.Cells["B2"].RPN);
			Assert.Equal(6.0, sheet.Cells["B2"].Value);
		}

		[Fact]
		public void RemovingTheReferencedSheetKeepsTheLastValue()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = NumbersSheet(workbook);
			workbook.Worksheets.Add("Gone").Cells["A1"].Value = 5.0;
			workbook.Worksheets.Add("Kept").Cells["A1"].Value = 7.0;
			sheet.Cells["B1"].Value = "=Gone!A1*2";
			sheet.Cells["B2"].Value = "=Kept!A1+1";
			// B1 loses its formula and keeps 5*2 = 10, while B2 still names Kept even though the
			// sheet positions changed.
			workbook.Worksheets.Remove("Gone");
			Assert.Equal(10.0, sheet.Cells["B1"].Value);
			Assert.Null(sheet.Cells["B1"].RPN);
			Assert.Equal("Kept!A1+1", FormulaParser.RPNToString(sheet.Cells["B2"].RPN, workbook));
		}

		[Fact]
		public void FormulasSurviveXlsAndXlsxRoundTrips()
		{
			foreach (string kind in new[] { "xls", "xlsx", "xls with password" })
			{
				bool xls = kind != "xlsx";
				ExcelWorkbook workbook = new ExcelWorkbook();
				// The third pass writes an encrypted XLS and reads it back with the same password.
				workbook.password = kind == "xls with password" ? "secret" : "";
				ExcelWorksheet sheet = NumbersSheet(workbook);
				workbook.Worksheets.Add("Other sheet").Cells["A1"].Value = 100.0;
				sheet.Cells[0, 0].DefinedName = "First";
				sheet.Cells["B1"].Value = "=SUM(A1:A3)*2+'Other sheet'!A1";
				sheet.Cells["B2"].Value = "=IF(A2>1,\"big\",\"small\")";
				sheet.Cells["B3"].Value = "=First+MAX(A1:A3)";
				MemoryStream stream = xls ? workbook.WriteXLS() : workbook.WriteXLSX();
				// The bytes are copied into a fresh stream positioned at 0 for reading.
				stream = new MemoryStream(stream.ToArray());
				ExcelWorksheet read = (xls ? ExcelWorkbook.ReadXLS(stream, workbook.password) : ExcelWorkbook.ReadXLSX(stream)).Worksheets[0];
				Assert.Equal("=SUM(A1:A3)*2+'Other sheet'!A1", read.Cells["B1"].FormulaString);
				// (1+2+3)*2 + 100 = 112. On reading, the IF separators come back as semicolons,
				// and B3 is First (1) + MAX = 4.
				Assert.Equal(112.0, read.Cells["B1"].Value);
				Assert.Equal("=IF(A2>1;\"big\";\"small\")", read.Cells["B2"].FormulaString);
				Assert.Equal("big", read.Cells["B2"].Value);
				Assert.Equal("=First+MAX(A1:A3)", read.Cells["B3"].FormulaString);
				Assert.Equal(4.0, read.Cells["B3"].Value);
			}
		}

		[Fact]
		public void SharedFormulasOfReadFilesAreSpreadOverTheirCells()
		{
			// shared.xls was written by LibreOffice (SHRFMLA with ptgRefN); shared.xlsx holds
			// <f t="shared"> with cached values 0 in B2:B4.
			foreach (string name in new[] { "shared.xls", "shared.xlsx" })
			{
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", name);
				ExcelWorksheet sheet = (name.EndsWith("x") ? ExcelWorkbook.ReadXLSX(path) : ExcelWorkbook.ReadXLS(path)).Worksheets[0];
				Assert.Equal("=A4*2", sheet.Cells["B4"].FormulaString);
				// These values differ from the cached zeros, so the cells are computed after
				// reading.
				Assert.Equal(8.0, sheet.Cells["B4"].Value);
				Assert.Equal(4.0, sheet.Cells["B2"].Value);
				Assert.Equal("=SUM(A1:A3)+Other!A1", sheet.Cells["C1"].FormulaString);
				Assert.Equal(106.0, sheet.Cells["C1"].Value);
			}
		}

		[Fact]
		public void ParserErrorsAndFunctionErrors()
		{
			ExcelWorksheet sheet = NumbersSheet(new ExcelWorkbook());
			Assert.Throws<FormulaException>(() => sheet.Cells["B1"].Value = "=NOSUCH(A1)");
			Assert.Throws<NotFoundOperandException>(() => sheet.Cells["B1"].Value = "=A1+");
			Assert.Throws<NotFoundOperandException>(() => sheet.Cells["B1"].Value = "=ROUND(A1)");
			// Row 0 does not exist in A1 notation, and no sheet is named Missing.
			Assert.Throws<AddressOfCellException>(() => sheet.Cells["B1"].Value = "=A0*2");
			Assert.Throws<AddressOfCellException>(() => sheet.Cells["B1"].Value = "=Missing!A1");
			sheet.Cells["A4"].Value = "text";
			// Text that is not a number inside a summed range is an operand error.
			Assert.Throws<OperandOfFunctionException>(() => sheet.Cells["B1"].Value = "=SUM(A1:A4)");
			// VLOOKUP (id 102) read from a file: known to BIFF8, not to the function classes.
			Assert.Throws<IdOfFunctionException>(() => FormulaParser.Calculate(new byte[] { 0x42, 0x00, 0x66, 0x00 }, sheet));
		}

		private static object Computed(ExcelWorksheet sheet, string formula)
		{
			sheet.Cells["B1"].Value = formula;
			return sheet.Cells["B1"].Value;
		}

		[Fact]
		public void LogicalFunctionsTakeNumbersAndEmptyCells()
		{
			// A4 holds 0, A9 is empty.
			ExcelWorksheet sheet = NumbersSheet(new ExcelWorkbook());
			sheet.Cells["A4"].Value = 0.0;
			// A nonzero number counts as true. AND and OR skip the empty A9, while NOT takes it as
			// false.
			Assert.Equal("yes", Computed(sheet, "=IF(A1,\"yes\",\"no\")"));
			Assert.Equal(true, Computed(sheet, "=AND(A1,A9)"));
			Assert.Equal(false, Computed(sheet, "=AND(A1,A4)"));
			Assert.Equal(true, Computed(sheet, "=OR(A4,A1)"));
			Assert.Equal(false, Computed(sheet, "=OR(A4,A9)"));
			Assert.Equal(false, Computed(sheet, "=NOT(A1)"));
			Assert.Equal(true, Computed(sheet, "=NOT(A9)"));
		}

		[Fact]
		public void TimeTextAndMathFunctionsGiveSpreadsheetResults()
		{
			ExcelWorksheet sheet = NumbersSheet(new ExcelWorkbook());
			// 0.5 of a day is hour 12, and TIME(25,0,0) wraps past one day to 1/24.
			Assert.Equal(12.0, Computed(sheet, "=HOUR(0.5)"));
			Assert.Equal(1.0 / 24, (double)Computed(sheet, "=TIME(25,0,0)"), 6);
			// ATAN2 takes x first, so the point (1, 0) has angle 0. SUBTOTAL function 9 sums 2 and
			// 3.
			Assert.Equal(0.0, Computed(sheet, "=ATAN2(1,0)"));
			Assert.Equal(5.0, Computed(sheet, "=SUBTOTAL(9,2,3)"));
			Assert.Equal("Hello World", Computed(sheet, "=PROPER(\"hELLO wORLD\")"));
			Assert.Equal("", Computed(sheet, "=PROPER(A9)"));
			// A count running past the end replaces up to the end, and a start past the end
			// appends.
			Assert.Equal("aX", Computed(sheet, "=REPLACE(\"abc\",2,5,\"X\")"));
			Assert.Equal("abcX", Computed(sheet, "=REPLACE(\"abc\",5,2,\"X\")"));
		}
	}
}
