/*
 * Presents one row or one column of a worksheet as an indexable range over a sorted list of its
 * existing cells keyed by position. Reading an index returns an ExcelCell over that cell, or over
 * every cell of its merged area. When no cell exists, it creates one, fills its unset style values
 * from the column's style and stores it in the worksheet. Heigth and Width report the last
 * occupied position along the range.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    public class ExcelCellRange
    {
        /// <summary>
        /// Keys are column indexes in a row range and row indexes in a column range. SortedList
        /// keeps them ascending, which Heigth and Width rely on.
        /// </summary>
        private SortedList<int, BasicExcelCell> ExcelCells;
        private ExcelWorksheet ParentWsheet;
        /// <summary>
        /// In a row range this is the row; in a column range it holds the column, as the indexer's
        /// creation branch shows.
        /// </summary>
        private int RowIndex;
        /// <summary>
        /// Starting style for cells the indexer creates.
        /// </summary>
        private BasicExcelCellStyle Style;
        private bool IsRow;

        internal ExcelCellRange
            (
            ExcelWorksheet WSheet,
            BasicExcelCellStyle CellStyle,
            int IndexOfRow,
            SortedList<int, BasicExcelCell> Cells,
            bool RowFlag
            )
        {
            ParentWsheet = WSheet;
            this.Style = CellStyle;
            this.RowIndex = IndexOfRow;
            IsRow = RowFlag;
            ExcelCells = Cells;
        }

        /// <summary>
        /// Copies each value from style into cellStyle only where cellStyle still holds the value
        /// treated as unset, so settings already on the cell win. For example, a font height of 200
        /// (10 pt) is replaced by a column height of 240, while 220 is kept.
        /// </summary>
        private void MergedStyle(BasicExcelCellStyle cellStyle, BasicExcelCellStyle style)
        {
            if (cellStyle._BordersStyle.BottomLineColor == ColorPalette.GetColor(0))
                cellStyle._BordersStyle.BottomLineColor = style._BordersStyle.BottomLineColor;
            if (cellStyle._BordersStyle.BottomLineStyle == TypeOfBorderLine.None)
                cellStyle._BordersStyle.BottomLineStyle = style._BordersStyle.BottomLineStyle;

            if (cellStyle._BordersStyle.Diagonal == TypeOfDiagonal.None)
                cellStyle._BordersStyle.Diagonal = style._BordersStyle.Diagonal;
            if (cellStyle._BordersStyle.DiagonalLineColor == ColorPalette.GetColor(0))
                cellStyle._BordersStyle.DiagonalLineColor = style._BordersStyle.DiagonalLineColor;
            if (cellStyle._BordersStyle.DiagonalLineStyle == TypeOfBorderLine.None)
                cellStyle._BordersStyle.DiagonalLineStyle = style._BordersStyle.DiagonalLineStyle;

            if (cellStyle._BordersStyle.LeftLineColor == ColorPalette.GetColor(0))
                cellStyle._BordersStyle.LeftLineColor = style._BordersStyle.LeftLineColor;
            if (cellStyle._BordersStyle.LeftLineStyle == TypeOfBorderLine.None)
                cellStyle._BordersStyle.LeftLineStyle = style._BordersStyle.LeftLineStyle;

            if (cellStyle._BordersStyle.RightLineColor == ColorPalette.GetColor(0))
                cellStyle._BordersStyle.RightLineColor = style._BordersStyle.RightLineColor;
            if (cellStyle._BordersStyle.RightLineStyle == TypeOfBorderLine.None)
                cellStyle._BordersStyle.RightLineStyle = style._BordersStyle.RightLineStyle;

            if (cellStyle._BordersStyle.TopLineColor == ColorPalette.GetColor(0))
                cellStyle._BordersStyle.TopLineColor = style._BordersStyle.TopLineColor;
            if (cellStyle._BordersStyle.TopLineStyle == TypeOfBorderLine.None)
                cellStyle._BordersStyle.TopLineStyle = style._BordersStyle.TopLineStyle;

            if (cellStyle._BackgroundColor == ColorPalette.GetColor(ExcelColor.WindowBackground))
                cellStyle._BackgroundColor = style._BackgroundColor;
            if (cellStyle._PatternFillStyle == TypeOfFillPattern.None)
                cellStyle._PatternFillStyle = style._PatternFillStyle;
            if (cellStyle._PatternForeColor == ColorPalette.GetColor(ExcelColor.WindowText))
                cellStyle._PatternForeColor = style._PatternForeColor;

            if (cellStyle._Font._BoldStyle == 400)
                cellStyle._Font._BoldStyle = style._Font._BoldStyle;

            // Font color is compared by ARGB value, whereas the other colors here use Color
            // equality.
            if (cellStyle._Font._Color.ToArgb() == ColorPalette.GetColor(ExcelColor.AutomaticFontColor).ToArgb())
                cellStyle._Font._Color = style._Font._Color;
            if (cellStyle._Font._Height == 200)
                cellStyle._Font._Height = style._Font._Height;
            if (cellStyle._Font._Attributes == 0)
                cellStyle._Font._Attributes = style._Font._Attributes;
            if (cellStyle._Font._Script == TypeOfScript.None)
                cellStyle._Font._Script = style._Font._Script;
            if (cellStyle._Font._Underline == TypeOfUnderline.None)
                cellStyle._Font._Underline = style._Font._Underline;
            if (cellStyle._Font._Name == "Arial Cyr")
                cellStyle._Font._Name = style._Font._Name;

            if (cellStyle._HAlignment == TypeOfHAlignment.General)
                cellStyle._HAlignment = style._HAlignment;
            if (cellStyle._VAlignment == TypeOfVAlignment.Bottom)
                cellStyle._VAlignment = style._VAlignment;

            // Locked counts as unset at 1, while hidden, wrap text, indent, shrink-to-fit and
            // rotation count as unset at 0.
            if (cellStyle._Locked == 1)
                cellStyle._Locked = style._Locked;

            // An empty format string counts as unset.
            if (cellStyle._StringFormat == "")
                cellStyle._StringFormat = style._StringFormat;

            if (cellStyle._Rotation == 0)
                cellStyle._Rotation = style._Rotation;

            if (cellStyle._Hidden == 0)
                cellStyle._Hidden = style._Hidden;

            if (cellStyle._WrapText == 0)
                cellStyle._WrapText = style._WrapText;

            if (cellStyle._Indent == 0)
                cellStyle._Indent = style._Indent;
            if (cellStyle._ShrinkToFit == 0)
                cellStyle._ShrinkToFit = style._ShrinkToFit;

        }

        public ExcelCell this[int Index]
        {
            get
            {
                if (IsRow)
                {
                    // Index is a column in a row range, 0 to 16383, and a row in a column range,
                    // 0 to 1048575; anything else throws.
                    if (Index < 0 || Index > 16383)
                        throw (new ExcelRowIndexException("Incorrect index of ExcelRow."));
                }
                else
                {
                    if (Index < 0 || Index > 1048575)
                        throw (new ExcelColumnIndexException("Incorrect index of ExcelColumn."));
                }
                List<BasicExcelCell> ecs = new List<BasicExcelCell>();
                ExcelCell Cell;
                // An existing merged cell yields every cell of its area, row by row and then
                // column by column, read through the worksheet's Rows.
                if (ExcelCells.ContainsKey(Index))
                {
                    if (ExcelCells[Index].IsMerged)
                    {
                        int start_row = ExcelCells[Index].MergedCells.FirstRow;
                        int start_col = ExcelCells[Index].MergedCells.FirstColumn;
                        int end_row = ExcelCells[Index].MergedCells.LastRow;
                        int end_col = ExcelCells[Index].MergedCells.LastColumn;
                        for (int i = start_row; i <= end_row; i++)
                        {
                            for (int j = start_col; j <= end_col; j++)
                                ecs.Add(ParentWsheet.Rows[i][j]);
                        }
                    }
                    else
                        ecs.Add(ExcelCells[Index]);
                    Cell = new ExcelCell(ParentWsheet, ecs);
                }
                else
                {
                    // With no cell here yet, a new one is built from the range style, takes the
                    // column style's values where its own are unset, and is stored in the
                    // worksheet so later reads find it.
                    BasicExcelCell ec;
                    if (IsRow)
                    {
                        // Row range: RowIndex is the row and Index the column, whose descriptor
                        // supplies the column style.
                        ec = new BasicExcelCell(Style, ParentWsheet, RowIndex, Index);
                        MergedStyle(ec._CellStyle, ParentWsheet.ColumnWidths.GetColumnDescriptor(Index).ColumnStyle);
                        ParentWsheet.Rows[RowIndex][Index] = ec;
                    }
                    else
                    {
                        // Column range: the arguments swap, so Index is the row and RowIndex the
                        // column.
                        ec = new BasicExcelCell(Style, ParentWsheet, Index, RowIndex);
                        MergedStyle(ec._CellStyle, ParentWsheet.ColumnWidths.GetColumnDescriptor(RowIndex).ColumnStyle);
                        ParentWsheet.Rows[Index][RowIndex] = ec;
                    }
                    ecs.Add(ec);

                    Cell = new ExcelCell(ParentWsheet, ecs);

                }
                return Cell;
            }
            // The cell at Index, found or created as by the getter, takes the value of the given
            // cell.
            set
            {
                this[Index].Value = value.Value;
            }
        }

        /// <summary>
        /// For a column range this is the row index of the last stored cell, not a count: cells at
        /// rows 0, 3 and 7 give 7. An empty column range gives 0, and a row range always gives 1.
        /// </summary>
        public int Heigth
        {
            get
            {
                if (IsRow)
                    return 1;
                IList<BasicExcelCell> list = ExcelCells.Values;
                if (list.Count == 0)
                    return 0;
                return list[list.Count - 1]._CellIndex.RowIndex;
            }
        }

        /// <summary>
        /// Mirror of Heigth for row ranges: the column index of the last stored cell, 0 when empty,
        /// and 1 for a column range.
        /// </summary>
        public int Width
        {
            get
            {
                if (!IsRow)
                    return 1;
                IList<BasicExcelCell> list = ExcelCells.Values;
                if (list.Count == 0)
                    return 0;
                return list[list.Count - 1]._CellIndex.ColumnIndex;
            }
        }
    }
}
