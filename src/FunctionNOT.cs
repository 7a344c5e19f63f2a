using System;
using System.Globalization;

namespace Docs.Excel {
    /// <summary>
    /// Executes the NOT excel function
    /// </summary>
    internal class FunctionNOT : Function {
        /// <summary>
        /// Create instance of the NOT function class
        /// </summary>
        public FunctionNOT(int locationId) {
            string[] local = { "NOT", "IKKE", "NICHT", "NO", "NON", "NON", "NÃO" };

            _ID = 0x26;
            _Name = "NOT";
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
            // Text "true" or "TRUE" and a nonzero number give false. An empty argument gives true.
            if (Values[0] == null) return true;
            return !(Values[0].ToString() == "true" || Values[0].ToString() == "TRUE" || (Functions.IsDouble(Values[0]) && Convert.ToDouble(Values[0], new CultureInfo("en-US", false)) != 0));
        }
    }
}
