using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SIN excel function
    /// </summary>
    internal class FunctionSIN : Function {
        /// <summary>
        /// Create instance of the SIN function class
        /// </summary>
        public FunctionSIN(int locationId) {
            string[] local = { "SIN", "SIN", "SIN", "SENO", "SIN", "SEN", "SEN" };

            _ID = 0x0F;
            _Name = "SIN";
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

            // The angle is in radians, so SIN of π/2 is 1. An infinite argument gives NaN.
            return Math.Sin(dblParam[0]);
        }
    }
}
