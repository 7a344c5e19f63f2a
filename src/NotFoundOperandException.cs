using System;

namespace Docs.Excel
{
    /// <summary>
    /// Derives from FormulaException and adds nothing; its two constructors pass the message and
    /// optional inner exception upward.
    /// </summary>
    internal class NotFoundOperandException : FormulaException
    {
        #region Constructors
        public NotFoundOperandException(string Message) : base(Message) { }
        public NotFoundOperandException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
