using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SQRT excel function
    /// </summary>
    internal class FunctionSQRT : Function {
        /// <summary>
        /// Create instance of the SQRT function class
        /// </summary>
        public FunctionSQRT(int locationId) {
            string[] local = { "SQRT", "ROT", "WURZEL", "RAIZ", "RACINE", "RADQ", "RAIZQ" };

            _ID = 0x14;
            _Name = "SQRT";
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
            double[] param = Functions.ObjectToDouble(values);

            // A negative argument returns NaN rather than throwing. SQRT(16) gives 4.
            return Math.Sqrt(param[0]);
        }
    }
}
