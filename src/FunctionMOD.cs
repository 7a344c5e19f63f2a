using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the MOD excel function
    /// </summary>
    internal class FunctionMOD : Function {
        /// <summary>
        /// Create instance of the MOD function class
        /// </summary>
        public FunctionMOD(int locationId) {
            string[] local = { "MOD", "REST", "MOD", "RESIDUO", "MOD", "RESTO", "RESTO" };

            _ID = 0x27;
            _Name = "MOD";
            LocalName = local[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }
        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Index 1 holds the number and index 0 the divisor.
            double[] dblParam = Functions.ObjectToDouble(Values);
            // The double remainder takes the number's sign. One of the other sign than the divisor
            // moves by the divisor, so MOD(7, 3) gives 1, MOD(-7, 3) gives 2 and MOD(7, -3) -2.
            int divisorSign = Math.Sign(dblParam[0]);
            // A zero divisor yields NaN from the double remainder rather than an exception.
            double result = dblParam[1] % dblParam[0];
            if (result * divisorSign < 0) return result + dblParam[0];
            return result;
        }
    }
}
