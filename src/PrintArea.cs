namespace Docs.Excel
{
	/// <summary>
	/// PrintArea provides the functonality for making the print ranges.<br/>
	/// The range can be a interval of rows, section of rows, or an area between two rows and columns.
	/// </summary>
	public class PrintArea
	{
		private ExcelWorksheet parentWorksheet;

		private CellName area;
		/// <summary>
		/// Stays false until CreatePrintArea runs. ClearPrintArea resets it together with the area.
		/// </summary>
		private bool hasPrintArea;

		/// <summary>
		/// Initializes the print area information.
		/// </summary>
		/// <param name="parentWorksheet">Relevant excelsheet.</param>
		internal PrintArea(ExcelWorksheet parentWorksheet)
		{
			this.parentWorksheet = parentWorksheet;
			this.area = new CellName();
			this.hasPrintArea = false;
		}

		/// <summary>
		/// Sets the top left and right bottom corners of print area.
		/// </summary>
		/// <param name="topLeft">ExcelCell in the top left corner.</param>
		/// <param name="bottomRight">ExcelCell in the bottom right corner.</param>
		public void SetPrintArea(ExcelCell topLeft, ExcelCell bottomRight)
		{
			// Only the first cell of each argument is used, so a multi-cell range contributes only
			// its first address.
			CreatePrintArea(topLeft.ExcelCells[0]._CellIndex, bottomRight.ExcelCells[0]._CellIndex);
		}
		/// <summary>
		/// Sets the print area of the given excel cell.
		/// </summary>
		/// <param name="range">ExcelCell representing the print area.</param>
		public void SetPrintArea(ExcelCell range)
		{
			// Uses the first and last cells of the range, so the range must hold at least one
			// cell.
			CreatePrintArea(range.ExcelCells[0]._CellIndex, range.ExcelCells[range.ExcelCells.Count-1]._CellIndex);
		}
		/// <summary>
		/// Sets the print area from given top left row/column to bottom rigth row/column.
		/// </summary>
		/// <param name="topLeftRowIndex">Zero-based index of rows.</param>
		/// <param name="topLeftColumnIndex">Zero-based index of columns.</param>
		/// <param name="bottomRightRowIndex">Zero-based index of rows.</param>
		/// <param name="bottomRightColumnIndex">Zero-based index of columns.</param>
		public void SetPrintArea(int topLeftRowIndex, int topLeftColumnIndex,
			int bottomRightRowIndex, int bottomRightColumnIndex)
		{
			CreatePrintArea(parentWorksheet._Rows[topLeftRowIndex][topLeftColumnIndex]._CellIndex,
				parentWorksheet._Rows[bottomRightRowIndex][bottomRightColumnIndex]._CellIndex);
		}
		/// <summary>
		/// Internal method for creating the area. 
		/// </summary>
		internal void CreatePrintArea(ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
		{
			// Each call replaces any earlier area. "Print_Area" is the built-in defined name for a
			// sheet's print range.
			area = new CellName("Print_Area", topLeft, bottomRight);
			hasPrintArea = true;
		}
		/// <summary>
		/// Clears the print area.
		/// </summary>
		public void ClearPrintArea() 
		{ 
			area = new CellName();
			hasPrintArea = false;
		}

		/// <summary>
		/// Returns the borders of print area. If there is no print area defined for given excelsheet these values are not valif.
		/// </summary>
		/// <param name="topLeftRow">Zero based index of the row.</param>
		/// <param name="topLeftColumn">Zero based index of the column.</param>
		/// <param name="bottomRightRow">Zero based index of the row.</param>
		/// <param name="bottomRightColumn">Zero based index of the column.</param>
		public void GetPrintArea(out int topLeftRow, out int topLeftColumn, out int bottomRightRow, out int bottomRightColumn)
		{
			// Without a print area these values come from an empty CellName, so check HasPrintArea
			// first.
			topLeftRow = area.topLeft.RowIndex;
			topLeftColumn = area.topLeft.ColumnIndex;
			bottomRightRow = area.bottomRight.RowIndex;
			bottomRightColumn = area.bottomRight.ColumnIndex;
		}

		internal CellName GetPrintArea()
		{
			return area;
		}

		/// <summary>
		/// Returns true if there is a valid areas defined for given worksheet.
		/// </summary>
		public bool HasPrintArea 
		{ 
			get{ return hasPrintArea; }
		}
	}
}
