/*
 * A FormulaException subtype whose two constructors pass the message, and optionally an inner
 * exception, straight to the base.
 */
using System;

namespace Docs.Excel
{
    internal class AddressOfCellException : FormulaException
    {
        #region Constructors
        public AddressOfCellException(string Message) : base(Message) { }
        public AddressOfCellException(string Message, Exception innerException) : base(Message, innerException) { }
        #endregion
    }
}
