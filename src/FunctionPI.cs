using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the PI excel function
    /// </summary>
    internal class FunctionPI : Function {
        /// <summary>
        /// Create instance of the PI function class
        /// </summary>
        public FunctionPI(int locationId) {
            // The table must keep seven entries so every locationId from 0 to 6 finds a name.
            string[] local = { "PI", "PI", "PI", "PI", "PI", "PI.GRECO", "PI" };

            _ID = 0x13;
            _Name = "PI";
            LocalName = local[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            // No arguments are accepted, so the class array is empty.
            _ParamClass = new char[_MaxPar];
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] values) {
            // The values array is ignored. The result is the double closest to π.
            return Math.PI;
        }
    }
}
