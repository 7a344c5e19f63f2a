using System;
using System.Collections.Generic;
using System.Collections;

namespace Docs.Excel
{
    /// <summary>
    /// Класс коллекция колонок
    /// </summary>
    public class ExcelColumnCollection
    {
        private ExcelWorksheet ParentWsheet;
        private ExcelRowCollection Rows;

        internal ExcelColumnCollection(ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            Rows = Wsheet.Rows;
        }

        /// <summary>
        /// Only the first character is checked, and it must be an uppercase letter A to Z or the
        /// call throws. ExcelColumn.ColumNameToIndex does the conversion.
        /// </summary>
        internal int GetSimpleIndex(string address)
        {
            if ((address[0] < 'A') || (address[0] > 'Z'))
                throw new ExcelColumnIndexException("The column index contains odd symbols.");
            return ExcelColumn.ColumNameToIndex(address);
        }
        /// <summary>
        /// Удаление указанной колонки
        /// </summary>
        /// <param name="Index">Номер колонки для удаления.</param>
        public void Remove(int Index)
        {
            // Merged ranges are adjusted before any cell is removed, because Rows[j][k] is
            // addressed by the range's current columns. A range starting right of Index moves one
            // column left, and one whose last column is at or beyond Index loses one column. For
            // example, columns 1..3 with Index 2 become 1..2.
            SortedList<string, MergedExcelCells> MergedList = Rows.GetMergedCellList();
            for (int i = 0; i < MergedList.Values.Count; ++i)
                for (int j = MergedList.Values[i].FirstRow; j <= MergedList.Values[i].LastRow; ++j)
                    for (int k = MergedList.Values[i].FirstColumn; k <= MergedList.Values[i].LastColumn; ++k)
                    {

                        if (MergedList.Values[i].FirstColumn > Index)
                            Rows[j][k].MergedCells.FirstColumn -= 1;
                        if (MergedList.Values[i].LastColumn >= Index)
                            Rows[j][k].MergedCells.LastColumn -= 1;
                    }

            // All cells in the column are removed first, then its width info, and only then are
            // formulas rewritten.
            ExcelRow[] RowsArray = Rows.GetRows();
            foreach (ExcelRow item in RowsArray)
                item.RemoveCell(Index);
            ParentWsheet.ColumnWidths.RemoveColumnInfo(Index);
            foreach (ExcelRow item in RowsArray)
            {
                BasicExcelCell[] cells = item.GetCells();
                foreach (BasicExcelCell cell in cells)
                    if (cell.IsFormula)
                        FormulaParser.ReplaceRef(ref cell._RPN, Index, false, false);

            }
            ParentWsheet.ParentWbook.RecountFormulas();
        }
        /// <summary>
        /// Перемещение указанной колонки в указанную позицию.
        /// </summary>
        /// <param name="ColumnIndex">Номер перемещаемой колонки.</param>
        /// <param name="ColumnPosition">Позиция на которую перемещается колонка.</param>
        public void MoveColumn(int ColumnIndex, int ColumnPosition)
        {
            // For a move to the right the empty column is inserted at ColumnPosition + 1, which is
            // then the target of the cell moves. For a move to the left it is inserted at
            // ColumnPosition, which shifts the moved column to ColumnIndex + 1.
            if (ColumnPosition > ColumnIndex) ColumnPosition++; else ColumnIndex++;
            this.Insert(ColumnPosition);
            ExcelRow[] RowsArray = Rows.GetRows();
            for (int i = 0; i < RowsArray.Length; ++i)
                ParentWsheet.Cells.MoveCell(RowsArray[i].RowIndex, ColumnIndex, RowsArray[i].RowIndex, ColumnPosition);
            // Formulas are recounted after the cells move and before the source column is removed.
            ParentWsheet.ParentWbook.RecountFormulas();
            this.Remove(ColumnIndex);
        }
        /// <summary>
        /// Вставляет колонку в указанную позицию.
        /// </summary>
        /// <param name="Index">Номер вставляемой колонки</param>
        public void Insert(int Index)
        {
            // A merged range starting at or after Index moves one column right. A range that only
            // spans Index widens by one. For example, columns 1..3 with Index 2 become 1..4, and
            // with Index 1 become 2..4.
            SortedList<string, MergedExcelCells> MergedList = Rows.GetMergedCellList();
            for (int i = 0; i < MergedList.Values.Count; ++i)
                for (int j = MergedList.Values[i].FirstRow; j <= MergedList.Values[i].LastRow; ++j)
                    for (int k = MergedList.Values[i].FirstColumn; k <= MergedList.Values[i].LastColumn; ++k)
                    {

                        if (MergedList.Values[i].FirstColumn >= Index)
                            Rows[j][k].MergedCells.FirstColumn += 1;
                        if (MergedList.Values[i].LastColumn >= Index)
                            Rows[j][k].MergedCells.LastColumn += 1;
                    }

            // The new column gets its own descriptor, styled from the sheet's empty-cell format.
            ParentWsheet.ColumnWidths.InsertColumnDescriptor(Index, new ColumnDescriptor(Index, 2341, 0, new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, new BasicExcelCell(ParentWsheet))));
            ExcelRow[] RowArray = Rows.GetRows();
            foreach (ExcelRow item in RowArray)
                item.InsertCell(Index);
            foreach (ExcelRow item in RowArray)
            {
                BasicExcelCell[] cells = item.GetCells();
                foreach (BasicExcelCell cell in cells)
                    if (cell.IsFormula)
                        FormulaParser.ReplaceRef(ref cell._RPN, Index, false, true);

            }
            ParentWsheet.ParentWbook.RecountFormulas();
        }


        /// <summary>
        /// Доступ к колонке по индексу. Default property.
        /// </summary>
        /// <param name="Index">Индекс колонки</param>
        /// <returns>Возвращает экземпляр выбраной колонки</returns>
        public ExcelColumn this[int Index]
        {
            get
            {
                // Valid indices run from 0 to 16383 inclusive. Each access builds a new
                // ExcelColumn.
                if (Index < 0 || Index > 16383) throw new ExcelColumnIndexException("Incorrect index of column.");
                return new ExcelColumn(Index, ParentWsheet);
            }
        }

        /// <summary>
        /// Доступ к колонке. Default property.
        /// </summary>
        /// <param name="Address">Адрес колонки. Например, A, X, BB.</param>
        /// <returns>Возвращает экземпляр выбраной колонки</returns>
        public ExcelColumn this[string Address]
        {
            get
            {
                return new ExcelColumn(GetSimpleIndex(Address), ParentWsheet);
            }
        }

        /// <summary>
        /// Количество колонок.
        /// </summary>
        public int Count
        {
            get
            {
                // This is the rows' LastColumnIndex, not a count of stored column objects.
                return this.ParentWsheet.Rows.LastColumnIndex;
            }


        }

    }

}
