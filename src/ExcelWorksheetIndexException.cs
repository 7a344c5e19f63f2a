/*
 * Last of the four ExcelIndexException subtypes here; it holds no state, and its two constructors
 * forward message and inner exception upward.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelWorksheetIndexException : ExcelIndexException
    {
        #region Constructors
        public ExcelWorksheetIndexException(string Message) : base(Message) { }
        public ExcelWorksheetIndexException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
