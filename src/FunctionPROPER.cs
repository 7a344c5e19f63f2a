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

            // The first letter of the text and each letter after a non-letter are capitalized and
            // every other letter lowered, so "hELLO wORLD" becomes "Hello World". Empty text stays
            // empty.
            param = param.ToLower();
            char[] result = param.ToCharArray();
            for (int i = 0; i < result.Length; i++)
                if (i == 0 || !char.IsLetter(result[i - 1]))
                    result[i] = char.ToUpper(result[i]);

            return new string(result);
        }
    }
}
