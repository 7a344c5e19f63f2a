namespace Docs.Excel {
    /// <summary>
    /// Executes the MIN excel function
    /// </summary>
    internal class FunctionMIN : Function {
        /// <summary>
        /// Create instance of the MIN function class
        /// </summary>
        public FunctionMIN(int locationId) {
            string[] local = { "MIN", "MIN", "MIN", "MIN", "MIN", "MIN", "MÍNIMO" };

            _ID = 6;
            _Name = "MIN";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            // One class per argument.
            _ParamClass = new char[_MaxPar];

            for (byte I = 0; I < _MaxPar; I++) _ParamClass[I] = 'R';
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] values) {
            double[] dblParam = Functions.ObjectToDouble(values);
            // The first element seeds the minimum, so at least one argument is needed. For 5, -2,
            // 7 the result is -2.
            double min = dblParam[0];

            foreach (double param in dblParam)
                if (param < min) min = param;

            return min;
        }
    }
}
