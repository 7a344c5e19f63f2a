using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the MID excel function
    /// </summary>
    internal class FunctionMID : Function {
        /// <summary>
        /// Create instance of the MID function class
        /// </summary>
        public FunctionMID(int locationId) {
            string[] local = { "MID", "DELTEKST", "TEIL", "EXTRAE", "STXT", "STRINGA.ESTRAI", "SEG.TEXTO" };

            _ID = 0x1F;
            _Name = "MID";
            LocalName = local[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
            _ParamClass[2] = 'V';
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Arguments are read from the highest index down: text at 2, start at 1, length at 0.
            string param = Convert.ToString(Values[2]);
            int startPos = Convert.ToInt32(Values[1]);
            int length = Convert.ToInt32(Values[0]);

            // Converts the 1-based start to a 0-based index. MID("spreadsheet", 3, 4) gives
            // "read".
            startPos--;
            // A start beyond the end gives an empty string. A length running past the end is cut
            // to what remains.
            if (startPos > param.Length) return "";

            if (startPos + length > param.Length) length = param.Length - startPos;

            // A start below 1 or a negative length throws "Incorrect value.".
            if (startPos < 0 | length < 0) throw new Exception("Incorrect value.");

            return param.Substring(startPos, length);
        }
    }
}
