using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the PROPER excel function
    /// </summary>
    internal class FunctionPROPER : Function {
        /// <summary>
        /// Create instance of the PROPER function class
        /// </summary>
        public FunctionPROPER(int locationId) {
            string[] local = { "PROPER", "STOR.FORBOKSTAV", "GROSS2", "NOMPROPIO", "NOMPROPRE", "MAIUSC.INIZ", "INICIAL.MAIÚSCULA" };

            _ID = 0x72;
            _Name = "PROPER";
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
            string param = Convert.ToString(Values[0]);

            // Only the very first character is capitalized and everything after it lowered, so
            // "hELLO wORLD" becomes "Hello world".
            param = param.ToLower();
            // An empty argument makes Substring throw, since there is no first character.
            string firstChar = param.Substring(0, 1);
            firstChar = firstChar.ToUpper();

            param = param.Remove(0, 1);
            string result = firstChar + param;

            return result;
        }
    }
}
