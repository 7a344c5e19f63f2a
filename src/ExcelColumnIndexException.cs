/*
 * An ExcelIndexException subtype, sibling of the row, cell and worksheet variants, forwarding both
 * constructor forms unchanged to its base.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelColumnIndexException : ExcelIndexException
    {
        #region Constructors
        public ExcelColumnIndexException(string Message) : base(Message) { }
        public ExcelColumnIndexException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
