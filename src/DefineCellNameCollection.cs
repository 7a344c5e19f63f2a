/*
 * Holds the workbook's defined cell names in insertion order and finds them by name, by 1-based
 * position or by sheet and corner addresses. PreparingToWrite must run before WriteTo. It resolves
 * each name's sheet to an extern-sheet index in the workbook's _3DRefs collection, adding Supbook
 * and RefStructures entries there when none match, and stores the name returned by
 * SetExternSheetInd.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class DefineCellNameCollection
    {
        #region Fields

        private ExcelWorkbook parentWorkbook;
        private List<CellName> cellNameList;

        #endregion Fields

        internal DefineCellNameCollection(ExcelWorkbook workbook)
        {
            cellNameList = new List<CellName>();
            parentWorkbook = workbook;
        }

        internal void Add(CellName cellName)
        {
            // Every branch appends to the end, so names keep the order they were added in,
            // whatever their value.
            if (cellName.name == "_xlnm._FilterDatabase")
            {
                cellNameList.Add(cellName);
            }
            else if (cellName.name == "_xlnm.Print_Titles")
            {
                cellNameList.Add(cellName);
            }
            else
            {
                cellNameList.Add(cellName);
            }
        }

        internal void Remove(string name)
        {
            // Only the first name that matches is removed; an unknown name is ignored.
            for (int i = 0; i < cellNameList.Count; i++)
            {
                if (cellNameList[i].name == name)
                {
                    cellNameList.RemoveAt(i);
                    return;
                }
            }
        }

        internal void RemoveAt(int index)
        {
            cellNameList.RemoveAt(index);
        }

        internal bool HasCellName(string cellName)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.name == cellName)
                    return true;
            }
            return false;
        }

        internal CellName GetCellName(string cellName)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.name == cellName)
                    return name;
            }
            throw new ExcelException("Not found cell with specified address.");
        }

        /// <summary>
        /// index is 1-based, matching GetIndex: 1 returns the first name.
        /// </summary>
        internal CellName GetCellName(int index)
        {
            return cellNameList[index - 1];
        }

        internal CellName GetCellName(int worksheetIndex, ExcelCellAddress topLeft, ExcelCellAddress bottomRight)
        {
            foreach (CellName name in cellNameList)
            {
                if (name.topLeft.WsheetIndex == worksheetIndex && name.topLeft == topLeft &&
                            name.bottomRight == bottomRight)
                    return name;
            }
            throw new ExcelException("Not found cell with specified address.");
        }

        internal int GetIndex(string cellName)
        {
            // Returns the 1-based position of the first match, or -1 when there is none.
            for (int i = 0; i < cellNameList.Count; i++)
                if (cellNameList[i].name == cellName)
                    return i + 1;
            return -1;
        }

        internal void RemovePrintArea()
        {
            // After RemoveAt, i-- makes the next pass look again at the name that slid into slot
            // i, so adjacent matches are all removed.
            for (int i = 0; i < cellNameList.Count; i++)
                if (cellNameList[i].name == "Print_Area")
                    cellNameList.RemoveAt(i--);
        }

        internal void PreparingToWrite()
        {
            // All the work happens in the iterator clause: each name is replaced by the value
            // SetExternSheetInd returns, given the extern-sheet index for its top-left sheet.
            for (int i = 0; i < cellNameList.Count; cellNameList[i] = cellNameList[i].SetExternSheetInd(CreateSupbookAndRefStruct((short)cellNameList[i].topLeft.WsheetIndex)), i++) ;
        }

        private short CreateSupbookAndRefStruct(short sheetInd)
        {
            short supbookInd = 0;
            bool found = false;
            _3DRefCollection collection = parentWorkbook._3DRefs;
            // The value Add returns is used as the index; with no Supbook yet, one is created for
            // the current worksheet count.
            if (collection.CountOfSupBookBlock == 0)
            {
                supbookInd = (short)collection.Add(new Supbook(parentWorkbook.Worksheets.Count));//Own workbook
            }
            else
            {
                for (short i = 0; i < collection.CountOfSupBookBlock; i++)
                {
                    // A Supbook is reused only when its sheet count equals the current worksheet
                    // count and it is marked OWN_WORKBOOK.
                    if (collection.GetSupBook(i).NumberOfSheets == parentWorkbook._Worksheets.Count && collection.GetSupBook(i).OwnWorkbook == Supbook.OWN_WORKBOOK)
                    {
                        supbookInd = i;
                        found = true;
                        break;
                    }
                }
                if (!found)
                    supbookInd = (short)collection.Add(new Supbook(parentWorkbook.Worksheets.Count - 1));
            }
            short externSheetInd = 0;
            found = false;
            if (collection.CountOfExternSheetRec == 0)
            {
                externSheetInd = (short)collection.Add(new RefStructures(supbookInd, sheetInd, sheetInd));
            }
            else
            {
                for (short i = 0; i < collection.CountOfExternSheetRec; i++)
                {
                    RefStructures tempRefStruct = collection.GetExternSheet(i);
                    // An entry is reused when it points at the same Supbook with first and last
                    // sheet both equal to sheetInd, so names on one sheet share one entry: two
                    // names on sheet 2 get the same index.
                    if (tempRefStruct.IndSupBookRec == supbookInd && tempRefStruct.IndFirstSheet == sheetInd && tempRefStruct.IndLastSheet == sheetInd)
                    {
                        externSheetInd = i;
                        found = true;
                        break;
                    }
                }
                if (!found)
                    externSheetInd = (short)collection.Add(new RefStructures(supbookInd, sheetInd, sheetInd));
            }
            return externSheetInd;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            for (int i = 0; i < cellNameList.Count; i++)
                cellNameList[i].WriteTo(writer);
        }

        public int Count
        {
            get
            {
                return cellNameList.Count;
            }
        }
    }
}
