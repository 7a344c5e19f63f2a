using System;
using System.Collections.Generic;
using System.Collections;

namespace Docs.Excel
{
    /// <summary>
    /// Represent a collection of the Excel rows.
    /// See also: <see cref="ExcelRow"/> class.
    /// </summary>
    public class ExcelRowCollection
    {
        /// <summary>
        /// List of the Excel rows.
        /// See also: <see cref="ExcelRow"/>.
        /// </summary>
        private SortedList<int, ExcelRow> Rows;
        /// <summary>
        /// Worksheet in which a row is located.
        /// See also: <see cref="ExcelWorksheet"/>.
        /// </summary>
        private ExcelWorksheet ParentWsheet;
        //*************************Constructor**********************
        /// <summary>
        /// Creates a new instance of the <see cref="ExcelRowCollection"/> class.
        /// See also: <see cref="ExcelWorksheet"/>.
        /// </summary>
        internal ExcelRowCollection(ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            // Rows are kept sorted by row index, so GetRows always returns them in ascending order
            // and FirstRow and LastRow can read the two ends.
            Rows = new SortedList<int, ExcelRow>();
        }
        //**************************Internal methods****************
        /// <summary>
        /// Adds new row to a worksheet.
        /// See also: <see cref="ExcelRow"/>.
        /// </summary>
        internal void Add(ExcelRow NewRow)
        {
            // A row with the same index replaces the one already stored instead of raising a
            // duplicate key error.
            Rows[NewRow.RowIndex] = NewRow;
        }
        /// <summary>
        /// Removes a row in the fastest way.
        /// This method not controll valid an index and used for speed up.
        /// </summary>
        /// <param name="RowIndex">
        /// Index of the removed row.
        /// </param>
        internal void FastRemoveRow(int RowIndex)
        {
            // Other rows keep their indexes and no merged area or formula is updated, so the sheet
            // may be left with a gap.
            Rows.Remove(RowIndex);
        }
        //**************************Public methods******************
        /// <summary>
        /// Removes a row and rebuild all formulas referencing to cells of this row.
        /// </summary>
        /// <param name="RowIndex">
        /// The index of removed row.
        /// </param>
        public void Remove(int RowIndex)
        {
            //***************Rebuild  list of merged cells************
            SortedList<string, MergedExcelCells> MColl = this.GetMergedCellList();
            // Merged areas are shifted before the rows are renumbered, because the loops still
            // address their cells by the old row numbers.
            for (int i = 0; i < MColl.Values.Count; i++)
            {
                for (int j = MColl.Values[i].FirstRow; j <= MColl.Values[i].LastRow; j++)
                {
                    for (int k = MColl.Values[i].FirstColumn; k <= MColl.Values[i].LastColumn; k++)
                    {
                        // Every cell of an area is changed, since each cell holds its own
                        // MergedCells bounds; an area starting below the removed row moves up by
                        // one.
                        if (MColl.Values[i].FirstRow > RowIndex) this.Rows[j][k].MergedCells.FirstRow--;
                        // An area whose last row is at or below the removed row shrinks or moves
                        // up, so an area spanning rows 3 to 6 becomes 3 to 5 when row 4 is
                        // removed.
                        if (MColl.Values[i].LastRow >= RowIndex) this.Rows[j][k].MergedCells.LastRow--;
                    }
                }
            }
            //*********************************************************
            //***************Rebuild row index*************************
            ExcelRow[] Rows = this.GetRows();
            ExcelRow Row;
            for (int i = 0; i < Rows.Length; i++)
            {
                Row = Rows[i];
                // The removed row stays in the local array, so its cells are still visited by the
                // formula step below.
                if (Row.RowIndex == RowIndex) this.Rows.Remove(RowIndex);
                if (Row.RowIndex > RowIndex)
                {
                    // Rows come in ascending order, so row 6 is stored under key 5 only after row
                    // 5 has already moved to key 4 and left that key free.
                    Row.RowIndex--;
                    this.Rows[Row.RowIndex] = Row;
                    // The old key is dropped after the new one is set; the next higher row
                    // rewrites that key anyway when it moves down.
                    this.Rows.Remove(Row.RowIndex + 1);
                    BasicExcelCell[] Cells = Row.GetCells();
                    foreach (BasicExcelCell Cell in Cells) Cell._CellIndex.RowIndex--;
                }
            }
            //*****************************************************************
            //********************Rebuild formulas RPN********************************
            foreach (ExcelRow row in Rows)
            {
                BasicExcelCell[] Cells = row.GetCells();
                // Formula references are rewritten for the removed row in every cell of the copied
                // array, including the cells of the removed row.
                foreach (BasicExcelCell cell in Cells) if (cell.IsFormula) FormulaParser.ReplaceRef(ref cell._RPN, RowIndex, true, false);
            }
            ParentWsheet.ParentWbook.RecountFormulas();
            //************************************************************************
        }
        /// <summary>
        /// Moves Row on new position and rebuilds all formulas in worksheet.
        /// </summary>
        /// <param name="RowIndex">
        /// Index of the removed row.
        /// </param>
        /// <param name="positionIndex">
        /// Index of new row position.
        /// </param>
        public void MoveRow(int RowIndex, int positionIndex)
        {
            ExcelRow Row = this.Rows[RowIndex];
            // Rows between the old and the new position move one step toward the old position: up
            // for a move toward a higher index, down for a move toward a lower one.
            int step = positionIndex > RowIndex ? 1 : -1;
            for (int i = RowIndex + step; i != positionIndex + step; i += step)
            {
                BasicExcelCell[] cells = this[i].GetCells();
                for (int j = 0; j < cells.Length ; j++)
                {
                    cells[j]._CellIndex.RowIndex -= step;
                    // Each shifted cell has its reference rebuilt from its new row index.
                    cells[j].ResetReference();
                }
                this[i].RowIndex -= step;
                // The shifted row is stored under its new index; the moved row's own slot is
                // overwritten by the first shifted row.
                this.Rows[this[i].RowIndex] = this[i];
            }
            BasicExcelCell[] cls = Row.GetCells();
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i]._CellIndex.RowIndex = positionIndex;
                cls[i].ResetReference();
            }
            Row.RowIndex = positionIndex;
            // The moved row takes the slot freed by the last shifted row, for example moving row 2
            // to 5 puts rows 3 to 5 at 2 to 4, and moving row 5 to 2 puts rows 2 to 4 at 3 to 5.
            this.Rows[Row.RowIndex] = Row;
            // Formulas are recounted for the whole workbook because references on other sheets may
            // point at the moved rows.
            ParentWsheet.ParentWbook.RecountFormulas();
        }
        /// <summary>
        /// Inserts new row to a worksheet and shifts the row index of the other rows. Rebuild all formulas. 
        /// </summary>
        /// <param name="RowIndex">
        /// The index of added row.
        /// </param>
        public void Insert(int RowIndex)
        {
            //***************Rebuild  list of merged cells************
            SortedList<string, MergedExcelCells> MColl = this.GetMergedCellList();
            for (int i = 0; i < MColl.Values.Count; i++)
            {
                for (int j = MColl.Values[i].FirstRow; j <= MColl.Values[i].LastRow; j++)
                {
                    for (int k = MColl.Values[i].FirstColumn; k <= MColl.Values[i].LastColumn; k++)
                    {
                        // An area starting at or below the new row moves down by one; an area that
                        // only ends there grows by one row.
                        if (MColl.Values[i].FirstRow >= RowIndex) this.Rows[j][k].MergedCells.FirstRow++;
                        if (MColl.Values[i].LastRow >= RowIndex) this.Rows[j][k].MergedCells.LastRow++;
                    }
                }
            }
            //*********************************************************     
            //***************Rebuild row index*************************
            ExcelRow[] Rows = this.GetRows();
            ExcelRow Row;
            for (int i = Rows.Length - 1; i >= 0; i--)
            {
                Row = Rows[i];
                // Rows go in descending order, so each shifted row leaves its key before the row
                // below it moves there; rows may have gaps.
                if (Row.RowIndex >= RowIndex)
                {
                    this.Rows.Remove(Row.RowIndex);
                    Row.RowIndex++;
                    this.Rows[Row.RowIndex] = Row;
                    BasicExcelCell[] Cells = Row.GetCells();
                    foreach (BasicExcelCell Cell in Cells) Cell._CellIndex.RowIndex++;
                }
                // The slot for the new row is set to a fresh empty row on each pass; the last pass
                // leaves an empty row at RowIndex.
                this.Rows[RowIndex] = new ExcelRow(RowIndex, ParentWsheet);
            }
            //*****************************************************************
            //********************Rebuild formulas RPN********************************
            foreach (ExcelRow row in Rows)
            {
                BasicExcelCell[] Cells = row.GetCells();
                // Formula cells in the copied array have their references shifted for the inserted
                // row.
                foreach (BasicExcelCell cell in Cells) if (cell.IsFormula) FormulaParser.ReplaceRef(ref cell._RPN, RowIndex, true, true);
            }
            ParentWsheet.ParentWbook.RecountFormulas();
            //************************************************************************
        }
        /// <summary>
        /// Gets list of the merged cells.
        /// </summary>
        internal SortedList<string, MergedExcelCells> GetMergedCellList()
        {
            SortedList<string, MergedExcelCells> MCollection = new SortedList<string, MergedExcelCells>();
            ExcelCellAddress TopLeftCellAddress = new ExcelCellAddress();
            ExcelRow[] Rows = GetRows();
            for (int i = 0; i < Rows.Length; i++)
            {
                BasicExcelCell[] cells = Rows[i].GetCells();
                for (int j = 0; j < cells.Length; j++)
                {
                    if (cells[j].IsMerged)
                    {
                        if (!cells[j].IsTopLeftCell)
                        {
                            // For a cell inside a merged area, earlier rows are searched upward
                            // for the top-left cell in the area's first column.
                            for (int z = i - 1; z >= 0; z--)
                                if (Rows[z][cells[j].MergedCells.FirstColumn].IsTopLeftCell)
                                {
                                    TopLeftCellAddress = Rows[z][cells[j].MergedCells.FirstColumn].CellIndex;
                                    break;
                                }
                        }
                        else TopLeftCellAddress = cells[j].CellIndex;
                        // An area is added only once, keyed by the text of its top-left address,
                        // however many of its cells are met.
                        if (!MCollection.ContainsKey(TopLeftCellAddress.ToString()))
                        {
                            MCollection.Add(TopLeftCellAddress.ToString(), this[TopLeftCellAddress.RowIndex][TopLeftCellAddress.ColumnIndex].MergedCells);
                        }
                    }
                }
            }//for(int i=0;i<Rows.Length;i++)
            return MCollection;
        }
        //**************************Public************************
        /// <summary>
        /// Returns array of all rows of this worksheet.
        /// </summary>
        public ExcelRow[] GetRows()
        {
            ExcelRow[] Rows = new ExcelRow[this.Rows.Count];
            this.Rows.Values.CopyTo(Rows, 0);
            //*************************************************************************
            return Rows;
        }
        //***********************************Indexer**************************************
        //Returns a row of this worksheet.
        public ExcelRow this[int Index]
        {
            get
            {
                // Valid indexes are 0 to 1048575, which gives 1048576 rows.
                if (Index < 0 || Index > 1048575) throw new ExcelRowIndexException("Incorrect index of row.");
                if (this.Rows.ContainsKey(Index)) return this.Rows[Index];
                else
                {
                    // Reading a missing row creates and stores an empty row, so the indexer never
                    // returns null for a valid index.
                    this.Rows[Index] = new ExcelRow(Index, ParentWsheet);
                    return this.Rows[Index];
                }
            }
        }
        //*************************************Properties*********************************
        /// <summary>
        /// Index of the first row in the collection.
        /// </summary>
        internal int FirstRow
        {
            get
            {
                ExcelRow[] rows = GetRows();
                if (rows.Length == 0) return 0;
                return rows[0].RowIndex;
            }
        }
        /// <summary>
        /// Index of the last row in the collection.
        /// </summary>
        internal int LastRow
        {
            get
            {
                ExcelRow[] rows = GetRows();
                if (rows.Length == 0) return 0;
                int RowIndex = rows[rows.Length - 1].RowIndex;
                // This is one more than the highest index, so rows stored at 0 and 9 give 10.
                return ++RowIndex;
            }
        }
        //*************************************************************************************
        /// <summary>
        /// Index of the first column of this worksheet.
        /// </summary>
        internal int FirstColumnIndex
        {
            get
            {
                ExcelRow[] rows = GetRows();
                if (rows.Length == 0) return 0;
                int FirstCellIndex = rows[0].FirstCellIndex;
                foreach (ExcelRow r in rows) if (r.FirstCellIndex < FirstCellIndex) FirstCellIndex = r.FirstCellIndex;
                return FirstCellIndex;
            }
        }
        //**************************************************************************************
        /// <summary>
        /// Index of the last column of this worksheet.
        /// </summary>
        internal int LastColumnIndex
        {
            get
            {
                int LastCellIndex = 0;
                ExcelRow[] Rows = GetRows();
                foreach (ExcelRow r in Rows) if (r.LastCellIndex > LastCellIndex) LastCellIndex = r.LastCellIndex;
                return LastCellIndex;
            }
        }
        //**************************************************************************************
        /// <summary>
        /// Counts of all rows in the worksheet.
        /// </summary>
        public int Count
        {
            // Count follows LastRow, so it counts gaps between stored rows; a sheet with only row
            // 9 gives 10.
            get { return this.LastRow; }
        }
    }
}
