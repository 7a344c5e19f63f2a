using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the RAND excel function
    /// </summary>
    internal class FunctionRAND : Function {
        /// <summary>
        /// Create instance of the RAND function class
        /// </summary>
        public FunctionRAND(int locationId) {
            string[] local = { "RAND", "TILFELDIG", "ZUFALLSZAHL", "ALEATORIO", "ALEA", "CASUALE", "ALEATÓRIO" };

            _ID = 0x3F;
            _Name = "RAND";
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
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // A new Random, seeded from the system clock, is built on every call. The value
            // returned lies in [0, 1).
            Random rndValue = new Random();
            return rndValue.NextDouble();
        }
    }
}
