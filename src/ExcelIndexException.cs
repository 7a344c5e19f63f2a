/*
 * Shared base of the cell, column, row and worksheet index exceptions; itself an ExcelException
 * with pass-through constructors.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelIndexException : ExcelException
    {
        #region Constructors
        public ExcelIndexException(string Message) : base(Message) { }
        public ExcelIndexException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
