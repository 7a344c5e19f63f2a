using System;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
	public class WorkbookTests
	{
		[Fact]
		public void CellValuesAreSetAndReadBack()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Data");
			sheet.Cells[0, 0].Value = "text";
			sheet.Cells[0, 1].Value = 12.5;
			Assert.Equal("text", sheet.Cells[0, 0].Value);
			Assert.Equal(12.5, sheet.Cells[0, 1].Value);
		}
	}
}
