using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the RIGHT excel function
    /// </summary>
    internal class FunctionRIGHT : Function {
        /// <summary>
        /// Create instance of the RIGHT function class
        /// </summary>
        public FunctionRIGHT(int locationId) {
            string[] local = { "RIGHT", "HØYRE", "RECHTS", "DERECHA", "DROITE", "DESTRA", "DIREITA" };

            _ID = 0x74;
            _Name = "RIGHT";
            LocalName = local[locationId];
            _MinPar = 1;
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

            int Length = Values.Length;
            // With one argument the length defaults to 1, giving the last character.
            int numChars = 1;
            string text;

            // With two arguments, the text is at index 1 and the length at index 0.
            if (Length == 2) {
                text = Convert.ToString(Values[1]);
                numChars = Convert.ToInt32(Values[0]);
            }
            else text = Convert.ToString(Values[0]);

            // A length longer than the text returns the whole text, and empty text gives "". A
            // negative length makes Substring throw.
            if (numChars > text.Length) numChars = text.Length;

            return text.Substring((text.Length - numChars), numChars);
        }
    }
}
