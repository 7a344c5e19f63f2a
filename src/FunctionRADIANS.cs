using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the RADIANS excel function
    /// </summary>
    internal class FunctionRADIANS : Function {
        /// <summary>
        /// Create instance of the RADIANS function class
        /// </summary>
        public FunctionRADIANS(int locationId) {
            string[] local = { "RADIANS", "RADIANER", "BOGENMASS", "RADIANES", "RADIANS", "RADIANTI", "RADIANOS" };

            _ID = 0x156;
            _Name = "RADIANS";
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
            double[] dblParam = Functions.ObjectToDouble(Values);
            // Degrees times π over 180, so 180 gives π and 90 gives π/2. No range is enforced on
            // the input.
            return dblParam[0] * Math.PI / 180;
        }
    }
}
