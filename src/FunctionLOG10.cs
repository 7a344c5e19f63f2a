using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the LOG10 excel function
    /// </summary>
    internal class FunctionLOG10 : Function {
        /// <summary>
        /// Create instance of the LOG10 function class
        /// </summary>
        public FunctionLOG10(int locationId) {
            // locationId picks one of these seven names and must lie between 0 and 6. Index 0
            // always repeats _Name.
            string[] local = { "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10", "LOG10" };

            _ID = 0x17;
            _Name = "LOG10";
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
        /// <param name="values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] values) {

            double[] dblParam = Functions.ObjectToDouble(values);
            // Zero gives negative infinity and a negative argument gives NaN. Neither raises an
            // exception.
            return Math.Log10(dblParam[0]);
        }
    }
}
