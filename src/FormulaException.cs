using System;

namespace Docs.Excel
{
    /// <summary>
    /// Base of the formula exceptions shown here; an ExcelException whose two constructors simply
    /// forward to the base.
    /// </summary>
    internal class FormulaException : ExcelException
    {
        #region Constructors
        public FormulaException(string Message) : base(Message) { }
        public FormulaException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
