using System;
using System.Globalization;

namespace Docs.Excel {
    /// <summary>
    /// Executes the  OR excel function
    /// </summary>
    internal class FunctionOR : Function {
        /// <summary>
        /// Create instance of the  OR function class
        /// </summary>
        public FunctionOR(int locationId) {
            string[] local = { "OR", "ELLER", "ODER", "O", "OU", "O", "OU" };

            _ID = 0x25;
            _Name = "OR";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (byte I = 0; I < _MaxPar; I++) _ParamClass[I] = 'R';
        }
        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Stops at the first argument whose text is "true" in any case or that is a nonzero
            // number. Empty arguments do not count. No match returns false.
            foreach (object item in Values) {
                if (item == null) continue;
                if (item.ToString().ToUpper() == "TRUE" || (Functions.IsDouble(item) && Convert.ToDouble(item, new CultureInfo("en-US", false)) != 0)) return true;
            }
            return false;
        }
    }
}
