/*
 * Root of this exception hierarchy: it derives from ApplicationException, and every other
 * exception type shown here descends from it.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelException : System.ApplicationException
    {
        #region Constructors
        public ExcelException(string Message) : base(Message) { }
        public ExcelException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
