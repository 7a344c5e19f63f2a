using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the SUBSTITUTE excel function
    /// </summary>
    internal class FunctionSUBSTITUTE : Function {
        /// <summary>
        /// Create instance of the SUBSTITUTE function class
        /// </summary>
        public FunctionSUBSTITUTE(int locationId) {
            string[] local = { "SUBSTITUTE", "BYTT.UT", "WECHSELN", "SUSTITUIR", "SUBSTITUE", "SOSTITUISCI", "SUBST" };

            _ID = 0x78;
            _Name = "SUBSTITUTE";
            LocalName = local[locationId];
            _MinPar = 3;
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
            int length = Values.Length;
            // The highest index holds the text searched and returned. The next index down holds
            // the text to find, and the one below that its replacement.
            string text = Convert.ToString(Values[length - 1]);
            string oldSubstring = Convert.ToString(Values[length - 2]);

            string newSubstring = Convert.ToString(Values[length - 3]);

            // Lengths are taken before the loop. The loop stops right after its single edit, so
            // they never go stale.
            int oldSbstLength = oldSubstring.Length;
            int textLength = text.Length;
            double occurrenceN = -1;
            int occurrence = 0;
            // A fourth argument, at index 0, picks which occurrence to replace. Without it every
            // occurrence is replaced.
            if (length == 4) occurrenceN = Convert.ToDouble(Values[0]);
            // String.Replace throws if the text to find is empty.
            if (occurrenceN == -1) text = text.Replace(oldSubstring, newSubstring);
            else {
                for (int i = 0; i <= textLength - oldSbstLength; i++) {
                    if (text.Substring(i, oldSbstLength) == oldSubstring) occurrence++;
                    // Only the chosen occurrence changes: "a-b-c" with "-" to "+" and occurrence 2
                    // gives "a-b+c". If that occurrence is never reached, the text comes back
                    // unchanged.
                    if (occurrence == occurrenceN) {
                        text = text.Remove(i, oldSbstLength);
                        text = text.Insert(i, newSubstring);
                        break;
                    }
                }
            }
            return text;
        }
    }
}
