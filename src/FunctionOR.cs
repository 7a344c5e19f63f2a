namespace Docs.Excel {
    /// <summary>
    /// Executes the  OR excel function
    /// </summary>
    internal class FunctionOR : Function {
        /// <summary>
        /// Create instance of the  OR function class
        /// </summary>
        public FunctionOR(int locationId) {
            string[] local = { "OR", "ELLER", "ODER", "O", "OU", "O", "OU" };

            _ID = 0x25;
            _Name = "OR";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            for (byte I = 0; I < _MaxPar; I++) _ParamClass[I] = 'R';
        }
        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            // Stops at the first argument whose text is exactly "true" or "TRUE". Any other value,
            // numbers included, does not count. No match returns false.
            foreach (object item in Values) {
                if (item.ToString() == "true" || item.ToString() == "TRUE") return true;
            }
            return false;
        }
    }
}
