/*
 * An ExcelIndexException subtype with no extra state; both constructors forward the message and
 * optional inner exception to the base.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelRowIndexException : ExcelIndexException
    {
        #region Constructors
        public ExcelRowIndexException(string Message) : base(Message) { }
        public ExcelRowIndexException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
