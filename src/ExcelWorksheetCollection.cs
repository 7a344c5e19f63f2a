using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Represents a collection of the Excel worksheets.
    /// See also: <see cref="ExcelWorkbook"/> class.
    /// </summary>
    public class ExcelWorksheetCollection
    {
        /// <summary>
        /// Container of the worksheet.
        /// See also: <see cref="ExcelWorksheet"/>.
        /// </summary>
        private List<ExcelWorksheet> Worksheets;
        /// <summary>
        /// Workbook in which a worksheet is located.
        /// See also: <see cref="ExcelWorkbook"/>.
        /// </summary>
        private ExcelWorkbook ParentWbook;
        /// <summary>
        /// Creates a new instance of the <see cref="ExcelWorksheetCollection"/> class.
        /// </summary>
        /// <param name="Wbook">
        ///  Workbook in which a worksheet is located.
        ///  See also: <see cref="ExcelWorkbook"/>.
        /// </param>  
        internal ExcelWorksheetCollection(ExcelWorkbook Wbook)
        {
            Worksheets = new List<ExcelWorksheet>();
            ParentWbook = Wbook;
        }
        /// <summary>
        /// Gets worksheet count.
        /// </summary>
        public int Count
        {
            get
            {
                return Worksheets.Count;
            }
        }
        /// <summary>
        /// Gets a list of worksheet names.
        /// </summary>
        public string[] Names
        {
            get
            {
                if (Worksheets.Count == 0) throw new ExcelWorksheetIndexException("Can't get worksheet names. The worksheet collection is empty.");
                string[] arr=new string[Worksheets.Count];
                for (int i=0;i<Worksheets.Count;i++) arr[i]=Worksheets[i].Name;
                return arr;
            }
        }
        /// <summary>
        /// Creates a new worksheet in the worksheet collection.
        /// See also: <see cref="ExcelWorksheet"/> class.
        /// </summary>
        /// <param name="Name">
        /// The name of the newly created worksheet.
        /// By default, at a creation the worksheet will be added to the end of worksheet collection and have default name.
        /// The default name is the "Sheet[N]", where N = index of worksheet+1.
        /// </param>
        public ExcelWorksheet Add(string Name)
        {
            // The trial edition allows no more than three worksheets.
            if (this.Worksheets.Count >= 3) throw new ExcelTrialException("It is TRIAL version. Total number of worksheets can not exceed 3 worksheets.");
            ExcelWorksheet newWsheet = new ExcelWorksheet(Name,ParentWbook);
            // The new sheet is numbered by its position at the end of the collection.
            newWsheet.WorksheetNumber = Worksheets.Count;
            Add(newWsheet); 
            return newWsheet;
        }
        //Name of new worksheet must be valid.
        internal void Add(ExcelWorksheet NewWorksheet)
        {
            int Count = 0;
            string Name = NewWorksheet.Name;
            //More one same worksheets name is disallowed.
            for (int i = 0; i < Worksheets.Count; i++)
            {
                // Each time a clash is found the search starts again from the first sheet, because
                // the changed name may clash with another one.
                if (Worksheets[i]._Name == Name)
                {
                    Count++;
                    if (Count == 1)
                    {
                        // The first clash appends a number, so "Sheet" becomes "Sheet(1)".
                        Name += "(" + Count.ToString() + ")";
                    }
                    else
                    {
                        // Later clashes cut off the old suffix of brackets and digits before
                        // adding the new one, so "Sheet(1)" becomes "Sheet(2)".
                        Name = Name.Substring(0, Name.Length - (2+Count.ToString().Length));
                        Name += "(" + Count.ToString() + ")";
                    }
                    i = -1;
                }//if(Worksheets[i]._Name==Name)
            }//for(int i=0;i<Worksheets.Count;i++)
            NewWorksheet._Name = Name;
            Worksheets.Add(NewWorksheet);
        }
        /// <summary>
        /// Gets worksheet by the specified index position in the worksheet collection.
        /// </summary>
        /// <param name="Index">
        /// The specified index position.
        /// Index of the first worksheet is zero.
        /// </param>
        /// <returns>
        /// The requested worksheet.
        /// </returns>
        public ExcelWorksheet this[int Index]
        {
            get
            {
                if (Index < 0 || Index >= Worksheets.Count) throw new ExcelWorksheetIndexException("Invalid index of worksheet.");
                return Worksheets[Index];
            }
        }
        /// <summary>
        /// Gets worksheet by the specified name of worksheet.
        /// </summary>
        /// <param name="Index">
        /// The specified name of worksheet.
        /// </param>
        /// <returns>
        /// The requested worksheet.
        /// </returns>
        public ExcelWorksheet this[string Index]
        {
            get
            {
                foreach(ExcelWorksheet WS in Worksheets)
                {
                    if (WS._Name == Index) return WS;
                }
                throw new ExcelWorksheetIndexException("Invalid name of worksheet.");
            }
        }
        /// <summary>
        /// Gets index position of worksheet by the specified name in the worksheet collection.
        /// </summary>
        /// <param name="Name">
        /// The specified name of worksheet.
        /// </param>
        /// <returns>
        /// Index of a worksheet.
        /// First worksheet index is zero.
        /// </returns>
        internal int GetIndex(string Name)
        {
            // This counter is a byte, which is enough under the three-sheet limit of the public
            // Add.
            Byte Index = 0;
            foreach (ExcelWorksheet WS in Worksheets)
            {
                if (WS._Name == Name) return Index;
                Index++;
            }
            // -1 means no sheet has this name; Insert uses it to check that the name is new.
            return -1;      
        }
        /// <summary>
        /// Gets index position of the specified worksheet in the worksheet collection.
        /// </summary>
        /// <param name="Worksheet">
        /// The specified worksheet object.
        /// </param>
        /// <returns>
        /// Index of the worksheet.
        /// First worksheet index is zero.
        /// </returns>
        internal int GetIndex(ExcelWorksheet Worksheet)
        {
            return this.GetIndex(Worksheet.Name);
        }
        /// <summary>
        /// Removes worksheet at the specified index position in the worksheet collection. 
        /// </summary>
        /// <param name="Index">
        /// A specified index position.
        /// First worksheet index is zero.
        /// </param>
        public void Remove(int Index)
        {
            // Valid indexes run from 0 to Count - 1.
            if (Index < 0 || Index > Worksheets.Count - 1) throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");
            Worksheets.RemoveAt(Index);
            // Three-dimensional references are updated first, so those to the removed sheet are
            // found missing below.
            ParentWbook._3DRefs.ReplaceIndOfSheet(Index, false);
            for (int i = 0; i < Worksheets.Count; i++)
            {
                Worksheets[i].WorksheetNumber = i;
                ExcelRow[] Rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow Row in Rows)
                {
                    BasicExcelCell[] Cells = Row.GetCells();
                    foreach (BasicExcelCell Cell in Cells)
                    {
                        // Sheets after the removed one move down by one, so their cells take the
                        // new sheet position.
                        if (i >= Index) Cell._CellIndex.WsheetIndex = i;
                        //Formulas may not have references on another worksheets, because active worksheet has already been deleted!
                        //**************Rebuild formulas****************************
                        if (Cell.CellType == TypeOfCells.Formula)
                        {
                            if (FormulaParser.IsRefOnMissingSpreadsheet(Cell._RPN, Worksheets[i]))
                            {
                                // A formula that points at a sheet no longer present loses its
                                // formula and keeps its last value.
                                Cell._RPN = null;
                                Cell.Value = Cell._Value;
                            }
                        }//if (Cell.IsFormula)
                        //**********************************************************
                    }//foreach(BasicExcelCell Cell in Cells)
                }//foreach (ExcelRow Row in Rows)
            }//for(int i=0;i<Worksheets.Count;i++)
        }
        /// <summary>
        /// Removes worksheet with the specified name in the worksheet collection. 
        /// </summary>
        /// <param name="Name">
        /// A specified name.
        /// First worksheet index is zero.
        /// </param>
        public void Remove(string Name)
        {
            // An unknown name gives -1, which Remove rejects with an index exception.
            this.Remove(GetIndex(Name));
        }
        /// <summary>
        /// Inserts a worksheet with name in the specified position of the worksheet collection.
        /// All worksheets situated below are shifted down. Index of the remaining sheets haven't changed.
        /// </summary>
        /// <param name="Index">
        ///  Specified index position.
        /// </param>
        /// <param name="Name">
        /// Name of new worksheet. 
        /// </param>
        public void Insert(int Index, string Name)
        {
            // Index may equal Count, which adds the sheet at the end.
            if (Index > Worksheets.Count || Index < 0) throw new ExcelWorksheetIndexException("Incorrect index of worksheet.");          
            // A name already used is rejected here, not changed as in Add.
            if (this.GetIndex(Name) != -1) throw new ExcelWorksheetIndexException("Incorrect name of worksheet.");
            ExcelWorksheet Worksheet = new ExcelWorksheet(Name,ParentWbook);
            Worksheet.WorksheetNumber = Index;
            Worksheets.Insert(Index, Worksheet);
            // Sheets after the new one move up by one, so their cells take the new sheet position.
            for (int i = Index + 1; i < Worksheets.Count; i++)
            {
                Worksheets[i].WorksheetNumber = i;
                ExcelRow[] Rows = Worksheets[i].Rows.GetRows();
                foreach (ExcelRow Row in Rows)
                {
                    BasicExcelCell[] Cells = Row.GetCells();
                    foreach(BasicExcelCell Cell in Cells) Cell._CellIndex.WsheetIndex = i;
                }
            }
            // Three-dimensional references in the workbook are updated for the inserted sheet
            // position.
            ParentWbook._3DRefs.ReplaceIndOfSheet(Index, true);
        }//public void Insert(int Index,string Name)
    }
}
