using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the LOWER excel function
    /// </summary>
    internal class FunctionLOWER : Function {
        /// <summary>
        /// Create instance of the LOWER function class
        /// </summary>
        public FunctionLOWER(int locationId) {
            // locationId selects the localized name from this seven-entry table, so it must lie
            // between 0 and 6.
            string[] local = { "LOWER", "SMÅ", "KLEIN", "MINUSC", "MINUSCULE", "MINUSC", "MINÚSCULAS" };

            _ID = 0x70;
            _Name = "LOWER";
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
            // Convert.ToString turns a null argument into an empty string, so the result is ""
            // rather than an exception.
            string sParam = Convert.ToString(Values[0]);
            // ToLower follows the current culture's casing rules.
            return sParam.ToLower();
        }
    }
}
