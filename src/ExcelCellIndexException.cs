/*
 * An ExcelIndexException subtype with no members of its own; both constructors forward message and
 * inner exception to the base.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelCellIndexException : ExcelIndexException
    {
        #region Constructors
        public ExcelCellIndexException(string Message) : base(Message) { }
        public ExcelCellIndexException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
