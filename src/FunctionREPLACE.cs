using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the REPLACE excel function
    /// </summary>
    internal class FunctionREPLACE : Function {
        /// <summary>
        /// Create instance of the REPLACE function class
        /// </summary>
        public FunctionREPLACE(int locationId) {
            string[] local = { "REPLACE", "ERSTATT", "ERSETZEN", "REEMPLAZAR", "REMPLACER", "RIMPIAZZA", "SUBSTITUIR" };

            _ID = 0x77;
            _Name = "REPLACE";
            LocalName = local[locationId];
            _MinPar = 4;
            _MaxPar = 4;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            for (byte I = 0; I < _MaxPar; I++) _ParamClass[I] = 'V';
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Read from the highest index down: original text at 3, start at 2, count at 1, new
            // text at 0.
            string text = Convert.ToString(Values[3]);
            int start = Convert.ToInt32(Values[2]);
            int count = Convert.ToInt32(Values[1]);
            string newText = Convert.ToString(Values[0]);
            // Start must be 1 or more and count 0 or more. A start past the end appends, and a count
            // reaching past the end removes up to the end.
            if (start < 1 | count < 0) throw new Exception("Incorrect value.");
            start = Math.Min(start - 1, text.Length);
            // Remove then insert at the same index. REPLACE("abcdef", 2, 3, "X") gives "aXef".
            text = text.Remove(start, Math.Min(count, text.Length - start));
            text = text.Insert(start, newText);
            return text;
        }
    }
}
