namespace Docs.Excel {
    /// <summary>
    /// Executes the SUBTOTAL excel function
    /// </summary>
    internal class FunctionSUBTOTAL : Function {
        /// <summary>
        /// Create instance of the SUBTOTAL function class
        /// </summary>
        public FunctionSUBTOTAL(int locationId) {
            string[] local = { "SUBTOTAL", "DELSUM", "TEILERGEBNIS", "SUBTOTALES", "SOUS.TOTAL", "SUBTOTALE", "SUBTOTAL" };

            _ID = 0x158;
            _Name = "SUBTOTAL";
            LocalName = local[locationId];
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            // The first argument is a single value; all the others get class 'R'.
            _ParamClass[0] = 'V';
            for (byte I = 1; I < _MaxPar; I++) _ParamClass[I] = 'R';
        }
        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            double[] dblParam = Functions.ObjectToDouble(Values);
            double result = 0;
            // Values arrive last argument first, so the code is the last element. Only a code of 9
            // is evaluated, summing the elements before it; any other code gives 0. A 9 followed by
            // 2 and 3 gives 5.
            if (dblParam[dblParam.Length - 1] == 9) {
                for (int I = 0; I < dblParam.Length - 1; I++)
                    result += dblParam[I];
            }
            return result;
        }
    }
}
