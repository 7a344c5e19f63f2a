using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SIGN excel function
    /// </summary>
    internal class FunctionSIGN : Function {
        /// <summary>
        /// Create instance of the SIGN function class
        /// </summary>
        public FunctionSIGN(int locationId) {
            string[] local = { "SIGN", "FORTEGN", "VORZEICHEN", "SIGNO", "SIGNE", "SEGNO", "SINAL" };

            _ID = 0x1A;
            _Name = "SIGN";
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
            // Returns a boxed int (-1, 0 or 1), not a double. A NaN argument makes Math.Sign throw
            // ArithmeticException.
            return Math.Sign(dblParam[0]);
        }
    }
}
