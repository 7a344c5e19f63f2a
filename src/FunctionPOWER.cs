using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the POWER excel function
    /// </summary>
    internal class FunctionPOWER : Function {
        /// <summary>
        /// Create instance of the POWER function class
        /// </summary>
        public FunctionPOWER(int locationId) {
            string[] local = { "POWER", "OPPHØYD.I", "POTENZ", "POTENCIA", "PUISSANCE", "POTENZA", "POTÊNCIA" };

            _ID = 0x151;
            _Name = "POWER";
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
            double[] dblParam = Functions.ObjectToDouble(Values);

            // The base sits at index 1 and the exponent at index 0, so POWER(2, 3) gives 8. A
            // negative base with a fractional exponent returns NaN.
            return Math.Pow(dblParam[1], dblParam[0]);
        }
    }
}
