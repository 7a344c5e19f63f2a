using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SECOND excel function
    /// </summary>
    internal class FunctionSECOND : Function {
        /// <summary>
        /// Create instance of the SECOND function class
        /// </summary>
        public FunctionSECOND(int locationId) {
            // Seven names, one per locationId from 0 to 6.
            string[] local = { "SECOND", "SEKUND", "SEKUNDE", "SEGUNDO", "SECONDE", "SECONDI", "SEGUNDO" };

            _ID = 0x49;
            _Name = "SECOND";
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
            // Returns the seconds component (0 to 59) of the converted date as a double. Fractions
            // of a second are not included.
            return Convert.ToDouble(Functions.ExcelDateToCSharp(Values).Second);
        }
    }
}
