/*
 * Derives directly from ExcelException and adds nothing; its two constructors hand the message and
 * optional inner exception upward.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelCellRangeException : ExcelException
    {
        #region Constructors
        public ExcelCellRangeException(string Message) : base(Message) { }
        public ExcelCellRangeException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
