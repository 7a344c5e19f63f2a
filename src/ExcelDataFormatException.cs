/*
 * Thrown by Format when a BIFF record or numFmt node cannot be parsed; it otherwise just forwards
 * to ExcelException.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelDataFormatException : ExcelException
    {
        #region Constructors
        public ExcelDataFormatException(string Message) : base(Message) { }
        public ExcelDataFormatException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
