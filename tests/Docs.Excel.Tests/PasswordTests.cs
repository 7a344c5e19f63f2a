/*
 * Writes a password-protected workbook as XLS and as XLSX to temporary files, checks the form of
 * each file, and reads it back with the password, covering text, a number, a formula, a boolean
 * and a long string. A wrong or missing password must fail.
 */
using System;
using System.IO;
using System.Text;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class PasswordTests
	{
		/// <summary>
		/// 12001 characters with a non-ASCII letter in the middle, which must come back unchanged.
		/// </summary>
		private static readonly string LongText = new string('p', 6000) + "ü" + new string('q', 6000);

		private static string WriteSecret(bool xlsx)
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Secret");
			sheet.Cells[0, 0].Value = "classified";
			sheet.Cells[0, 1].Value = 42.5;
			sheet.Cells[0, 2].Value = "=B1*2";
			sheet.Cells[0, 3].Value = true;
			sheet.Cells[1, 0].Value = LongText;
			workbook.Options.Password = "secret";
			string path = Path.GetTempFileName();
			if (xlsx) workbook.WriteXLSX(path); else workbook.WriteXLS(path);
			return path;
		}

		private static void AssertSecret(ExcelWorkbook read)
		{
			ExcelWorksheet sheet = read.Worksheets[0];
			Assert.Equal("Secret", sheet.Name);
			Assert.Equal("classified", sheet.Cells[0, 0].Value);
			Assert.Equal(42.5, sheet.Cells[0, 1].Value);
			// The formula B1*2 gives 42.5*2 = 85.
			Assert.Equal(85.0, sheet.Cells[0, 2].Value);
			Assert.Equal("=B1*2", sheet.Cells[0, 2].FormulaString);
			Assert.Equal(true, sheet.Cells[0, 3].Value);
			Assert.Equal(LongText, sheet.Cells[1, 0].Value);
		}

		[Fact]
		public void XlsWithPasswordIsEncryptedAndReadBack()
		{
			string path = WriteSecret(false);
			byte[] bytes = File.ReadAllBytes(path);
			string raw = Encoding.GetEncoding("iso-8859-1").GetString(bytes);
			// Neither the one-byte form nor the two-byte UTF-16 form of the text may appear in the
			// encrypted file.
			Assert.DoesNotContain("classified", raw);
			Assert.DoesNotContain(Encoding.GetEncoding("iso-8859-1").GetString(Encoding.Unicode.GetBytes("classified")), raw);
			AssertSecret(ExcelWorkbook.ReadXLS(path, "secret"));
			File.Delete(path);
		}

		[Fact]
		public void XlsxWithPasswordIsACompoundFileAndReadBack()
		{
			string path = WriteSecret(true);
			byte[] bytes = File.ReadAllBytes(path);
			// D0 CF 11 E0 begins the signature of a compound file, so the encrypted XLSX is no
			// longer a zip.
			Assert.Equal("D0-CF-11-E0", BitConverter.ToString(bytes, 0, 4));
			AssertSecret(ExcelWorkbook.ReadXLSX(path, "secret"));
			File.Delete(path);
		}

		[Fact]
		public void WrongOrMissingPasswordFails()
		{
			string xls = WriteSecret(false), xlsx = WriteSecret(true);
			Assert.Equal("The password you supplied is not correct.", Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLS(xls, "wrong")).Message);
			Assert.Equal("The password you supplied is not correct.", Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLSX(xlsx, "wrong")).Message);
			// Without a password the XLS reader checks the empty one; the XLSX reader takes the
			// compound file for a zip.
			Assert.Equal("The password you supplied is not correct.", Assert.Throws<ExcelException>(() => ExcelWorkbook.ReadXLS(xls)).Message);
			Assert.Throws<ICSharpCode.SharpZipLib.Zip.ZipException>(() => ExcelWorkbook.ReadXLSX(xlsx));
			File.Delete(xls);
			File.Delete(xlsx);
		}
	}
}
