using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SINH excel function
    /// </summary>
    internal class FunctionSINH : Function {
        /// <summary>
        /// Create instance of the SINH function class
        /// </summary>
        public FunctionSINH(int locationId) {
            string[] local = { "SINH", "SINH", "SINHYP", "SENOH", "SINH", "SENH", "SENH" };

            _ID = 0xE5;
            _Name = "SINH";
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
            double[] param = Functions.ObjectToDouble(Values);
            // Large arguments overflow to infinity instead of throwing. SINH(0) is 0.
            return Math.Sinh(param[0]);
        }
    }
}
