/*
 * Checks the HTML made from a workbook: styled cells get CSS classes prefixed by sheet, empty
 * cells become empty td elements, hyperlinks become anchors, and cell text is entity-encoded.
 */
using System;
using System.Drawing;
using Docs.Excel;
using Docs.Excel.Converting;
using Docs.Html;
using Xunit;

namespace Docs.Excel.Tests
{
	public class HtmlTests
	{
		[Fact]
		public void WorksheetBecomesStyledTableWithLink()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Report");
			sheet.Cells[0, 0].Value = "Bold red";
			sheet.Cells[0, 0].Style.Font.Bold = true;
			sheet.Cells[0, 0].Style.Font.Color = Color.Red;
			sheet.Cells[0, 2].Value = "after gap";
			sheet.Cells[1, 0].Hyperlink.Link = "http://example.com/";
			sheet.Cells[1, 0].Hyperlink.Tooltip = "tip";
			sheet.Cells[2, 0].Hyperlink.Link = "https://example.com/a.html";
			sheet.Cells[3, 0].Hyperlink.Link = "/docs/report.xls";

			Worksheet html = new ExcelToHtml(workbook).Worksheets[0];

			Assert.Equal("Report", html.Name);
			Assert.Contains(".ws0-s1{", html.Html);
			Assert.Contains("font-weight:700;", html.Html);
			Assert.Contains("color:#FF0000;", html.Html);
			// The empty B1 between the two values still gets an empty td.
			Assert.Contains("<table style=\"border-collapse:collapse\"><tr><td class=\"ws0-s1\">Bold red</td><td></td><td class=\"ws0-s2\">after gap</td></tr>", html.Html);
			// A link cell without a value shows the link itself as its text, and the tooltip
			// becomes the title attribute.
			Assert.Contains("<a href=\"http://example.com/\" title=\"tip\">http://example.com/</a>", html.Html);
			Assert.Contains("<a href=\"https://example.com/a.html\">", html.Html);
			Assert.Contains("<a href=\"/docs/report.xls\">", html.Html);
			Assert.EndsWith("</table>", html.Html);
		}

		[Fact]
		public void CellTextIsEncoded()
		{
			ExcelWorkbook workbook = new ExcelWorkbook();
			ExcelWorksheet sheet = workbook.Worksheets.Add("Text");
			sheet.Cells[0, 0].Value = "a < b & \"c\" > 'd'";

			string html = new ExcelToHtml(workbook).Worksheets[0].Html;

			// Angle brackets, ampersands and double quotes are encoded, but the apostrophe is left
			// as it is.
			Assert.Contains(">a &lt; b &amp; &quot;c&quot; &gt; 'd'</td>", html);
		}

		[Fact]
		public void XhtmlAttributeHasLowercaseNameAndKeepsValue()
		{
			// Only the name is lowercased.
			Assert.Equal("id=\"Main\"", new HtmlAttribute("ID", "Main").XHTML);
		}
	}
}
