using System;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Provides the options of workbook.
    /// </summary>
    ///
    public class WorkbookOptions
    {
        #region Private Attributes
        private ExcelWorkbook _ParentWorkbook;
        private Int32 _ActiveWorksheet;
        private Char _CsvDelimiter;
        private Boolean _CompressionXLSX;

        private System.Text.Encoding encoding; //character encoding used when saving a csv file
        #endregion

        internal WorkbookOptions(ExcelWorkbook ParentWorkbook)
        {
            this._ParentWorkbook = ParentWorkbook;
            this._ActiveWorksheet = 0;
            // The default CSV delimiter is a semicolon, not a comma.
            this._CsvDelimiter = ';';
            this._CompressionXLSX = true;
            this.encoding = System.Text.Encoding.Default; //use default system encoding
        }

        /// <summary>
        /// True maps to SuperFast and false to NotCompressed; IsCompressed can reach no other
        /// compression level.
        /// </summary>
        internal CompressionOption GetCompressionXLSX()
        {
            if (this._CompressionXLSX == true) return CompressionOption.SuperFast;
            else return CompressionOption.NotCompressed;
        }

        #region Public: CSV options
        /// <summary>
        /// Sets the character delimiter in csv file.
        /// </summary>
        public Char CsvDelimiter
        {
            get { return _CsvDelimiter; }
            set { _CsvDelimiter = value; }
        }
        #endregion

        #region Public: XLSX options
        /// <summary>
        /// Sets state compression xml data in xlsx file.
        /// </summary>
        /// <remarks>In test purpose.</remarks>
        public Boolean IsCompressed
        {
            get { return _CompressionXLSX; }
            set { _CompressionXLSX = value; }
        }
        #endregion

        /// <summary>
        /// Character encoding to use when saving a .csv file
        /// </summary>
        public System.Text.Encoding CsvCharacterEncoding
        {
            get { return encoding; }
            set { encoding = value; }
        }


        /// <summary>
        /// Sets active worksheet of workbook.
        /// </summary>
        /// <remarks>If value is invalide (greater the count or less the zero), then active worksheet won't be set.</remarks>
        public Int32 ActiveWorksheet
        {
            get
            {
                return _ActiveWorksheet;
            }
            set
            {
                // Out-of-range values, negatives included, are ignored and the previous index is
                // kept. With no worksheets, every value is ignored.
                if (value >= 0 && value < _ParentWorkbook._Worksheets.Count) _ActiveWorksheet = value;
            }
        }

        public String Password
        {
            get
            {
                return _ParentWorkbook.password;
            }
            set
            {
                // A null assignment is stored as an empty string.
                _ParentWorkbook.password = value != null ? value : String.Empty;
            }
        }
    }
}
