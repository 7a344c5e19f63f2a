using System.Drawing;
using System.Globalization;
using System.Text;
using Docs.Html;
using Docs.Excel.Converting.Rendering;

namespace Docs.Excel.Converting
{
	/// <summary>
	/// One worksheet converted to HTML: a style block with one class per distinct cell style and a
	/// table over the used rows and columns of the worksheet.
	/// </summary>
	public class Worksheet
	{
		/// <summary>
		/// CSS width and line of each TypeOfBorderLine, indexed by its value.
		/// </summary>
		private static readonly string[] BorderLines = { "none", "1px solid", "2px solid", "1px dashed", "1px dotted", "3px solid",
			"3px double", "1px dotted", "2px dashed", "1px dashed", "2px dashed", "1px dotted", "2px dotted", "2px dashed" };

		/// <summary>
		/// CSS text-align of each TypeOfHAlignment; General leaves the browser's own alignment.
		/// </summary>
		private static readonly string[] HorizontalAlignments = { null, "left", "center", "right", "left", "justify", "center", "justify" };

		/// <summary>
		/// CSS vertical-align of each TypeOfVAlignment.
		/// </summary>
		private static readonly string[] VerticalAlignments = { "top", "middle", "bottom", "middle", "middle" };

		private string name;
		private string html;

		/// <summary>
		/// Converts a worksheet. Only rows and cells that exist are read, so the worksheet is not changed;
		/// a missing cell becomes an empty cell of the table.
		/// </summary>
		/// <param name="worksheet">The worksheet to convert.</param>
		internal Worksheet(ExcelWorksheet worksheet)
		{
			name = worksheet.Name;
			string classPrefix = "ws" + worksheet.WorksheetNumber + "-s";
			CellStyleCollection styles = new CellStyleCollection();
			TagWriter table = new TagWriter();
			table.Open("table", Attributes("style", "border-collapse:collapse"));

			ExcelRowCollection rowCollection = worksheet._Rows;
			ExcelRow[] rows = rowCollection.GetRows();
			int firstColumn = rowCollection.FirstColumnIndex;
			int lastColumn = rowCollection.LastColumnIndex;
			int k = 0;
			for (int i = rowCollection.FirstRow; i < rowCollection.LastRow; i++)
			{
				BasicExcelCell[] cells = new BasicExcelCell[0];
				if (k < rows.Length && rows[k].RowIndex == i)
					cells = rows[k++].GetCells();
				table.Open("tr", null);
				int n = 0;
				for (int j = firstColumn; j < lastColumn; j++)
				{
					if (n < cells.Length && cells[n].CellIndex.ColumnIndex == j)
					{
						CellTable cell = new CellTable(cells[n++]);
						cell.indCellStyle = styles.Add(new CellStyle(cell));
						WriteCell(table, cell, classPrefix + cell.indCellStyle);
					}
					else
					{
						table.Open("td", null);
						table.Close("td");
					}
				}
				table.Close("tr");
			}
			table.Close("table");

			TagWriter page = new TagWriter();
			page.Open("style", null);
			for (int i = 0; i < styles.Count; i++)
				page.Raw("." + classPrefix + (i + 1) + "{" + StyleRules(styles[i]) + "}");
			page.Close("style");
			page.Raw(table.ToString());
			html = page.ToString();
		}

		/// <summary>
		/// Name of the worksheet.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// The worksheet in HTML: a style block followed by the table.
		/// </summary>
		public string Html
		{
			get
			{
				return html;
			}
		}

		/// <summary>
		/// Writes one cell: its hyperlink, its rich text as one span per run, or its formatted text.
		/// </summary>
		private static void WriteCell(TagWriter table, CellTable cell, string className)
		{
			table.Open("td", Attributes("class", className));
			if (cell.hyperlink.link != null)
			{
				HtmlAttributeCollection attributes = Attributes("href", cell.hyperlink.link);
				if (cell.hyperlink.title != null)
					attributes.Add("title", cell.hyperlink.title);
				table.Open("a", attributes);
				table.Text(cell.hyperlink.descriptor);
				table.Close("a");
			}
			else if (cell.richText.IsRichString)
			{
				foreach (RichTextRun run in cell.richText.RichString)
				{
					table.Open("span", run._Font == null ? null : Attributes("style", FontRules(run._Font)));
					table.Text(run._Text);
					table.Close("span");
				}
			}
			else
				table.Text(cell.text);
			table.Close("td");
		}

		/// <summary>
		/// Returns a collection holding one attribute.
		/// </summary>
		private static HtmlAttributeCollection Attributes(string name, string value)
		{
			HtmlAttributeCollection attributes = new HtmlAttributeCollection();
			attributes.Add(name, value);
			return attributes;
		}

		/// <summary>
		/// CSS of a cell style: font, background, alignments and the four borders.
		/// </summary>
		private static string StyleRules(CellStyle style)
		{
			StringBuilder rules = new StringBuilder(FontRules(style.font));
			rules.Append("background-color:").Append(ColorValue(style.backgroundColor)).Append(';');
			if (HorizontalAlignments[(int)style.horizontalAlignment] != null)
				rules.Append("text-align:").Append(HorizontalAlignments[(int)style.horizontalAlignment]).Append(';');
			rules.Append("vertical-align:").Append(VerticalAlignments[(int)style.verticalAlignment]).Append(';');
			rules.Append(BorderRule("top", style.borders.TopLineStyle, style.borders.TopLineColor));
			rules.Append(BorderRule("right", style.borders.RightLineStyle, style.borders.RightLineColor));
			rules.Append(BorderRule("bottom", style.borders.BottomLineStyle, style.borders.BottomLineColor));
			rules.Append(BorderRule("left", style.borders.LeftLineStyle, style.borders.LeftLineColor));
			return rules.ToString();
		}

		/// <summary>
		/// CSS of a font: name, size in points, weight, italic, underline and colour.
		/// </summary>
		private static string FontRules(ExcelCellFont font)
		{
			return "font-family:\"" + font._Name + "\";font-size:" + (font._Height / 20.0).ToString(CultureInfo.InvariantCulture) +
				"pt;font-weight:" + font._BoldStyle + ";font-style:" + (font.Italic ? "italic" : "normal") +
				";text-decoration:" + (font._Underline == TypeOfUnderline.None ? "none" : "underline") +
				";color:" + ColorValue(font._Color) + ";";
		}

		/// <summary>
		/// CSS of one border side.
		/// </summary>
		private static string BorderRule(string side, TypeOfBorderLine line, Color color)
		{
			if (line == TypeOfBorderLine.None)
				return "border-" + side + ":none;";
			return "border-" + side + ":" + BorderLines[(int)line] + " " + ColorValue(color) + ";";
		}

		/// <summary>
		/// A colour as #RRGGBB.
		/// </summary>
		private static string ColorValue(Color color)
		{
			return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
		}
	}
}
