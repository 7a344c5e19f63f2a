/*
 * Wraps a rectangular block of worksheet cells, either one cell or a merged range, behind a single
 * object. ExcelCell keeps the block's BasicExcelCell list in row-major order. It forwards value,
 * text, hyperlink and formula calls to the top-left cell, while border and merge operations walk
 * the whole list. Border setters branch on IsMerged: a merged block is styled through the shared
 * ExcelCellStyle, and an unmerged one is styled cell by cell, with index arithmetic picking the
 * outer edge. Range bounds come from the first and last list entries. ExcelCellAddress is a small
 * value type holding zero-based row, column and worksheet indices, with value equality and a
 * column-name-plus-row text form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Members that return content use ExcelCells[0] only, so on a multi-cell block the other
    /// cells' values are not read through this class.
    /// </summary>
    public class ExcelCell
    {
        /// <summary>
        /// This is the caller's list itself, not a copy. Index arithmetic here expects the full
        /// rectangle in row-major order, with the first entry top-left and the last bottom-right.
        /// With an empty list, every ExcelCells[0] access throws ArgumentOutOfRangeException.
        /// </summary>
        internal List<BasicExcelCell> ExcelCells;
        /// <summary>
        /// Used only by DefinedName, to reach the workbook's name list and this sheet's number.
        /// </summary>
        private ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Shared style over all cells of the block, built once in the constructor and replaceable
        /// through the Style setter.
        /// </summary>
        private ExcelCellStyle CellStyle;

        internal ExcelCell(ExcelWorksheet WSheet, List<BasicExcelCell> Cells)
        {
            ParentWsheet = WSheet;
            ExcelCells = Cells;
            // ExcelCellStyle takes an array, so the list is copied into one. The array holds the
            // same BasicExcelCell objects, but cells added to the list later are not in it.
            BasicExcelCell[] exc = new BasicExcelCell[Cells.Count];
            Cells.CopyTo(exc,0);
            CellStyle = new ExcelCellStyle(exc);
        }
        /// <summary>
        /// Set borders of cell
        /// </summary>
        public void SetBordersStyles(TypeOfBorderLine TopLineStyle, Color TopLineColor,
            TypeOfBorderLine BottomLineStyle, Color BottomLineColor,
            TypeOfBorderLine LeftLineStyle, Color LeftLineColor,
            TypeOfBorderLine RightLineStyle, Color RightLineColor)
        {
            // A merged block writes through the shared style. Otherwise no cell is merged, because
            // IsMerged is true if any one cell is. Each cell's own border setters then store the
            // value on that cell directly.
            if (this.IsMerged)
            {
                Style.Borders.TopLineStyle = TopLineStyle;
                Style.Borders.TopLineColor = TopLineColor;
                Style.Borders.BottomLineStyle = BottomLineStyle;
                Style.Borders.BottomLineColor = BottomLineColor;
                Style.Borders.LeftLineStyle = LeftLineStyle;
                Style.Borders.LeftLineColor = LeftLineColor;
                Style.Borders.RightLineStyle = RightLineStyle;
                Style.Borders.RightLineColor = RightLineColor;
            }
            else
                foreach (BasicExcelCell cell in ExcelCells)
                {
                    cell.Style.Borders.TopLineStyle = TopLineStyle;
                    cell.Style.Borders.TopLineColor = TopLineColor;
                    cell.Style.Borders.BottomLineStyle = BottomLineStyle;
                    cell.Style.Borders.BottomLineColor = BottomLineColor;
                    cell.Style.Borders.LeftLineStyle = LeftLineStyle;
                    cell.Style.Borders.LeftLineColor = LeftLineColor;
                    cell.Style.Borders.RightLineStyle = RightLineStyle;
                    cell.Style.Borders.RightLineColor = RightLineColor;
                }
        }
        /// <summary>
        /// Applies one line style and colour to the sides picked by the MultipleBorders flags. Each
        /// flag is tested as (flags &amp; X) == X, so a composite flag matches only when all of its
        /// bits are set.
        /// </summary>
        public void SetBordersStyles(TypeOfMultipleBorders MultipleBorders, TypeOfBorderLine LineStyle, Color LineColor)
        {
            if (this.IsMerged)
            {
                // On a merged block, Outside is swapped for All before the tests below, so the
                // side flags contained in All decide which edges the shared style sets.
                if (MultipleBorders == TypeOfMultipleBorders.Outside) MultipleBorders = TypeOfMultipleBorders.All;
                if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
                {
                    Style.Borders.TopLineStyle = LineStyle;
                    Style.Borders.TopLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
                {
                    Style.Borders.BottomLineStyle = LineStyle;
                    Style.Borders.BottomLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
                {
                    Style.Borders.LeftLineStyle = LineStyle;
                    Style.Borders.LeftLineColor = LineColor;
                }
                if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
                {
                    Style.Borders.RightLineStyle = LineStyle;
                    Style.Borders.RightLineColor = LineColor;
                }
                // A full Diagonal match sets Both. Otherwise Down and Up are tested in turn, and
                // if both pass, Up is the last value written to Diagonal.
                if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
                {
                    Style.Borders.Diagonal = TypeOfDiagonal.Both;
                    Style.Borders.DiagonalLineStyle = LineStyle;
                    Style.Borders.DiagonalLineColor = LineColor;
                }
                else
                {
                    if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
                    {
                        Style.Borders.Diagonal = TypeOfDiagonal.Down;
                        Style.Borders.DiagonalLineStyle = LineStyle;
                        Style.Borders.DiagonalLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
                    {
                        Style.Borders.Diagonal = TypeOfDiagonal.Up;
                        Style.Borders.DiagonalLineStyle = LineStyle;
                        Style.Borders.DiagonalLineColor = LineColor;
                    }
                }
            }
            else
                foreach (BasicExcelCell cell in ExcelCells)
                {
                    // Outside paints only the block's perimeter, using row-major index arithmetic.
                    // This test sits inside the per-cell loop, so the same perimeter is written
                    // once per cell with the same result.
                    if ((MultipleBorders & TypeOfMultipleBorders.Outside) == TypeOfMultipleBorders.Outside)
                    {
                        int FirstRow, LastRow, NumOfColumns, NumOfRows, k;
                        // Column and row counts come from the first and last cells. Example:
                        // top-left (2,1) and bottom-right (4,2) give 2 columns and 3 rows over 6
                        // entries.
                        NumOfColumns = ExcelCells[ExcelCells.Count - 1]._CellIndex.ColumnIndex - ExcelCells[0]._CellIndex.ColumnIndex + 1;//Count column in array
                        NumOfRows = ExcelCells[ExcelCells.Count - 1]._CellIndex.RowIndex - ExcelCells[0]._CellIndex.RowIndex + 1;//Count rows in array

                        for (k = 0; k < NumOfColumns; k++)
                        {
                            ExcelCells[k].Style.Borders.TopLineStyle = LineStyle;
                            ExcelCells[k].Style.Borders.TopLineColor = LineColor;
                        }

                        // The bottom row is the last NumOfColumns entries; with the 3-row,
                        // 2-column example these are entries 4 and 5.
                        FirstRow = (NumOfRows - 1) * NumOfColumns;
                        LastRow = NumOfRows * NumOfColumns;
                        for (k = FirstRow; k < LastRow; k++)
                        {
                            ExcelCells[k].Style.Borders.BottomLineStyle = LineStyle;
                            ExcelCells[k].Style.Borders.BottomLineColor = LineColor;
                        }

                        // The left edge is the first entry of each row: entries 0, 2 and 4 in the
                        // example.
                        for (k = 0; k < NumOfRows; k++)
                        {
                            ExcelCells[k * NumOfColumns].Style.Borders.LeftLineStyle = LineStyle;
                            ExcelCells[k * NumOfColumns].Style.Borders.LeftLineColor = LineColor;
                        }

                        // LastRow is reused here as the offset of the last column, so the right
                        // edge is entries 1, 3 and 5 in the example.
                        LastRow = NumOfColumns - 1;
                        for (k = 0; k < NumOfRows; k++)
                        {
                            ExcelCells[LastRow + k * NumOfColumns].Style.Borders.RightLineStyle = LineStyle;
                            ExcelCells[LastRow + k * NumOfColumns].Style.Borders.RightLineColor = LineColor;
                        }

                    }
                    // Side flags, unlike Outside, set that side on every cell of the block, so Top
                    // alone gives each cell a top line.
                    if ((MultipleBorders & TypeOfMultipleBorders.Top) == TypeOfMultipleBorders.Top)
                    {
                        cell.Style.Borders.TopLineStyle = LineStyle;
                        cell.Style.Borders.TopLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Bottom) == TypeOfMultipleBorders.Bottom)
                    {
                        cell.Style.Borders.BottomLineStyle = LineStyle;
                        cell.Style.Borders.BottomLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Left) == TypeOfMultipleBorders.Left)
                    {
                        cell.Style.Borders.LeftLineStyle = LineStyle;
                        cell.Style.Borders.LeftLineColor = LineColor;
                    }
                    if ((MultipleBorders & TypeOfMultipleBorders.Right) == TypeOfMultipleBorders.Right)
                    {
                        cell.Style.Borders.RightLineStyle = LineStyle;
                        cell.Style.Borders.RightLineColor = LineColor;
                    }
                    // Same diagonal choice as in the merged branch, applied to each cell.
                    if ((MultipleBorders & TypeOfMultipleBorders.Diagonal) == TypeOfMultipleBorders.Diagonal)
                    {
                        cell.Style.Borders.Diagonal = TypeOfDiagonal.Both;
                        cell.Style.Borders.DiagonalLineStyle = LineStyle;
                        cell.Style.Borders.DiagonalLineColor = LineColor;
                    }
                    else
                    {
                        if ((MultipleBorders & TypeOfMultipleBorders.DiagonalDown) == TypeOfMultipleBorders.DiagonalDown)
                        {
                            cell.Style.Borders.Diagonal = TypeOfDiagonal.Down;
                            cell.Style.Borders.DiagonalLineStyle = LineStyle;
                            cell.Style.Borders.DiagonalLineColor = LineColor;
                        }
                        if ((MultipleBorders & TypeOfMultipleBorders.DiagonalUp) == TypeOfMultipleBorders.DiagonalUp)
                        {
                            cell.Style.Borders.Diagonal = TypeOfDiagonal.Up;
                            cell.Style.Borders.DiagonalLineStyle = LineStyle;
                            cell.Style.Borders.DiagonalLineColor = LineColor;
                        }
                    }
                }
        }
        /// <summary>
        /// Unlike SetBordersStyles, this always goes through the shared style, whether the block is
        /// merged or not.
        /// </summary>
        public void SetDiagonalStyle(TypeOfDiagonal Diagonal, TypeOfBorderLine DiagonalLineStyle, Color DiagonalLineColor)
        {
            Style.Borders.Diagonal = Diagonal;
            Style.Borders.DiagonalLineStyle = DiagonalLineStyle;
            Style.Borders.DiagonalLineColor = DiagonalLineColor;
        }
        /// <summary>
        /// Set pattern cell filling
        /// </summary>
        public void SetFillColorOfCell(Color BackGroundColor, Color PatternForeColor, TypeOfFillPattern PatternFillStyle)
        {
            // Both the pattern fill and the single-colour overload below write through the shared
            // style built over all cells.
            Style.BackgroundColor = BackGroundColor;
            Style.PatternForeColor = PatternForeColor;
            Style.PatternFillStyle = PatternFillStyle;
        }
        /// <summary>
        /// Set solid cell filling
        /// </summary>
        public void SetFillColorOfCell(Color BackGroundColor)
        { Style.BackgroundColor = BackGroundColor; }

        public ExcelCell[] GetTracePrecedents()
        {
            // Precedents are taken from the top-left cell only.
            return ExcelCells[0].GetTracePrecedents();
        }
        #region Properties

        /// <summary>
        /// Defined Name of merged cells
        /// </summary>
        public string DefinedName
        {
            // The name is looked up by this sheet's number and the block's first and last cell
            // indices.
            get
            { return ParentWsheet.ParentWbook.defineCellNameList.GetCellName(ParentWsheet.WorksheetNumber, ExcelCells[0]._CellIndex, ExcelCells[ExcelCells.Count - 1]._CellIndex).name; }
            set
            {
                // An empty string is ignored. Any other value, null included, adds a new CellName
                // spanning the first to the last cell.
                if (value != string.Empty)
                    ParentWsheet.ParentWbook.defineCellNameList.Add(new CellName(value, ExcelCells[0]._CellIndex, ExcelCells[ExcelCells.Count - 1]._CellIndex));
            }
        }
        /// <summary>
        /// Get cell value
        /// </summary>
        public object Value
        {
            // Value, RichString, Hyperlink, FormulaString, RPN and ValueWithFormat all read or
            // write ExcelCells[0] only; the other cells of the block are untouched.
            get { return ExcelCells[0].Value; }
            set { ExcelCells[0].Value = value; }
        }
        /// <summary>
        /// Get cell with formatted style string
        /// </summary>
        public RichTextString RichString
        {
            get { return ExcelCells[0].RichString; }
            set { ExcelCells[0].RichString = value; }
        }
        /// <summary>
        /// Get hyperlink of cell
        /// </summary>
        public ExcelCellHyperlink Hyperlink
        {
            get { return ExcelCells[0].Hyperlink; }
            set { ExcelCells[0].Hyperlink = value; }
        }
        public string FormulaString
        {
            get { return ExcelCells[0].FormulaString; }
        }
        /// <summary>
        /// Get byte array of reverse polish notation (RPN)
        /// </summary>
        internal byte[] RPN
        {
            get { return ExcelCells[0].RPN; }
            set { ExcelCells[0].RPN = value; }
        }
        /// <summary>
        /// Get Style of cell
        /// </summary>
        public ExcelCellStyle Style
        {
            // The setter only swaps the object used by the border and fill methods; it writes
            // nothing to the cells itself.
            get { return CellStyle; }
            set { CellStyle = value; }
        }
        /// <summary>
        /// Get cell value with format style string
        /// </summary>
        public string ValueWithFormat()
        { return ExcelCells[0].ValueWithFormat(); }
        /// <summary>
        /// Is the cell merged cells (read/write)
        /// </summary>
        public bool IsMerged
        {
            get
            { foreach (BasicExcelCell cell in ExcelCells) if (cell.IsMerged) return true; return false; }
            set
            {
                if (value)
                {
                    // Bounds come from the first and last cells' CellIndex. One MergedExcelCells
                    // object is then shared by every cell, so all of them report the same range.
                    int FirstRow, LastRow, FirstCol, LastCol;
                    MergedExcelCells MCells;
                    FirstRow = ExcelCells[0].CellIndex.RowIndex;
                    LastRow = ExcelCells[ExcelCells.Count - 1].CellIndex.RowIndex;
                    FirstCol = ExcelCells[0].CellIndex.ColumnIndex;
                    LastCol = ExcelCells[ExcelCells.Count - 1].CellIndex.ColumnIndex;
                    MCells = new MergedExcelCells(FirstRow, LastRow, FirstCol, LastCol);
                    foreach (BasicExcelCell cell in ExcelCells)
                    {
                        cell.MergedCells = MCells;
                    }
                }
                else
                {
                    // Unmerging only clears IsMergered on each cell's existing MergedCells object,
                    // so every cell must already hold one.
                    foreach (BasicExcelCell cell in ExcelCells)
                    {
                        cell.MergedCells.IsMergered = false;
                    }
                }
            }
        }
        /// <summary>
        /// Is cell (or cells) empty
        /// </summary>
        public bool IsEmpty
        {
            get
            { foreach (BasicExcelCell cell in ExcelCells) if (!cell.IsEmpty) return false; return true; }
        }
        /// <summary>
        /// Gets index of first row
        /// </summary>
        public int FirstRowIndex
        { get { return ExcelCells[0]._CellIndex.RowIndex; } }
        /// <summary>
        /// Gets index of first column
        /// </summary>
        public int FirstColumIndex
        { get { return ExcelCells[0]._CellIndex.ColumnIndex; } }
        /// <summary>
        /// Gets index of last row
        /// </summary>
        public int LastRowIndex
        { get { return ExcelCells[ExcelCells.Count - 1]._CellIndex.RowIndex; } }
        /// <summary>
        /// Gets index of last column
        /// </summary>
        public int LastColumIndex
        { get { return ExcelCells[ExcelCells.Count - 1]._CellIndex.ColumnIndex; } }
        /// <summary>
        /// Gets height of merged cells. For a single cell returns 0
        /// </summary>
        public int Height
        { get { return LastRowIndex - FirstRowIndex; } }
        /// <summary>
        /// Gets width of merged cells. For a single cell returns 0
        /// </summary>
        public int Width
        { get { return LastColumIndex - FirstColumIndex; } }
        #endregion
    }
    /// <summary>
    /// Zero-based row, column and worksheet indices of one cell, compared by value over all three.
    /// </summary>
    internal struct ExcelCellAddress
    {
        private int _RowIndex;
        private int _ColIndex;
        private int _WsheetIndex;
        //Constructors
        internal ExcelCellAddress(int IndexOfRow, int IndexOfColumn, int IndexOfWorksheet)
        {
            _RowIndex = IndexOfRow;
            _ColIndex = IndexOfColumn;
            _WsheetIndex = IndexOfWorksheet;
        }
        #region Properties
        public int RowIndex
        {
            get { return _RowIndex; }
            set { _RowIndex = value; }
        }
        public int ColumnIndex
        {
            get { return _ColIndex; }
            set { _ColIndex = value; }
        }
        public int WsheetIndex
        {
            get { return _WsheetIndex; }
            set { _WsheetIndex = value; }
        }
        #endregion
        public static bool operator ==(ExcelCellAddress lhs, ExcelCellAddress rhs)
        {
            // Equal only when column, row and worksheet all match.
            if (lhs._ColIndex != rhs._ColIndex) return false;
            else if (lhs._RowIndex != rhs._RowIndex) return false;
            else if (lhs._WsheetIndex != rhs._WsheetIndex) return false;
            else return true;
        }
        public static bool operator !=(ExcelCellAddress lhs, ExcelCellAddress rhs)
        {
            if (lhs == rhs) return false; else return true;
        }
        public override bool Equals(object obj)
        {
            ExcelCellAddress X;
            // Casting another boxed type throws InvalidCastException, and unboxing null throws
            // NullReferenceException; both are caught and give false.
            try { X = (ExcelCellAddress)obj; }
            catch (Exception) { return false; }
            return this == X;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override string ToString()
        { return ((ExcelColumn.ColumnIndexToName(_ColIndex + 1)) + ((_RowIndex + 1).ToString())); }
    }
}
