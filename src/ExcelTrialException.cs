/*
 * A direct ExcelException subtype with no members of its own; its constructors pass everything
 * through to the base unchanged.
 */
using System;

namespace Docs.Excel
{
    internal class ExcelTrialException : ExcelException
    {
        #region Constructors
        public ExcelTrialException(string Message) : base(Message) { }
        public ExcelTrialException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
