using System;

namespace Docs.Excel
{
    /// <summary>
    /// A FormulaException subtype with no members of its own; both constructors forward message and
    /// inner exception unchanged.
    /// </summary>
    internal class IdOfFunctionException : FormulaException
    {
        #region Constructors
        public IdOfFunctionException(string Message) : base(Message) { }
        public IdOfFunctionException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
