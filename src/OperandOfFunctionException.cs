using System;

namespace Docs.Excel
{
    /// <summary>
    /// Another FormulaException subtype without state, whose constructors hand the message and
    /// optional inner exception to the base.
    /// </summary>
    internal class OperandOfFunctionException : FormulaException
    {
        #region Constructors
        public OperandOfFunctionException(string Message) : base(Message) { }
        public OperandOfFunctionException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
