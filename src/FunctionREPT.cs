using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the REPT excel function
    /// </summary>
    internal class FunctionREPT : Function {
        /// <summary>
        /// Create instance of the REPT function class
        /// </summary>
        public FunctionREPT(int locationId) {
            string[] local = { "REPT", "GJENTA", "WIEDERHOLEN", "REPETIR", "REPT", "RIPETI", "REPETIR" };

            _ID = 0x1E;
            _Name = "REPT";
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
            // The text sits at index 1 and the repeat count at index 0.
            string text = Convert.ToString(Values[1]);
            double multiplier = 0;
            string retString = "";

            // A count that is not numeric, or is negative, throws "Incorrect value.".
            if (Functions.IsDouble(Values[0])) multiplier = Convert.ToDouble(Values[0]);
            else throw new Exception("Incorrect value.");
            if (multiplier < 0) throw new Exception("Incorrect value.");
            // Fractions are dropped, so 2.7 repeats the text twice and 0 yields "".
            multiplier = Math.Truncate(multiplier);

            // Builds by repeated concatenation, so cost grows with count times text length.
            for (int I = 0; I < multiplier; I++) retString += text;

            return retString;
        }
    }
}
