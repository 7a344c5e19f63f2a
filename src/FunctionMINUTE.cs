using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the MINUTE excel function
    /// </summary>
    internal class FunctionMINUTE : Function {
        /// <summary>
        /// Create instance of the MINUTE function class
        /// </summary>
        public FunctionMINUTE(int locationId) {
            // Seven localized names, selected by locationId from 0 to 6.
            string[] local = { "MINUTE", "MINUTT", "MINUTE", "MINUTO", "MINUTE", "MINUTI", "MINUTO" };

            _ID = 0x48;
            _Name = "MINUTE";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Returns the minute component (0 to 59) of the converted date as a double, not an
            // int.
            return Convert.ToDouble(Functions.ExcelDateToCSharp(Values).Minute);
        }
    }
}
