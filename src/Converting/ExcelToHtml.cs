using System.Collections.Generic;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Represents the Excel file.
    /// </summary>
    public class ExcelToHtml
    {
        private List<Worksheet> WorksheetList;

        /// <summary>
        /// Initializes an instance of ExcelToHtml.
        /// </summary>
        /// <param name="wbook">Excel file.</param>
        public ExcelToHtml(ExcelWorkbook wbook)
        {
            // Builds one Worksheet per workbook sheet, in the workbook's order, when the converter
            // is created.
            WorksheetList = new List<Worksheet>();
            for (int i = 0; i < wbook.Worksheets.Count; i++)
                WorksheetList.Add(new Worksheet(wbook.Worksheets[i]));
        }


        /// <summary>
        /// List of worksheets that are in the document.
        /// </summary>
        public List<Worksheet> Worksheets
        {
            get
            {
                // Returns the internal list itself, so changes a caller makes to it change this
                // converter.
                return WorksheetList;
            }
        }    
    }
}
