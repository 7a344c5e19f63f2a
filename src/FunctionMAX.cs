namespace Docs.Excel {
    /// <summary>
    /// Executes the MAX excel function
    /// </summary>
    internal class FunctionMAX : Function {
        /// <summary>
        /// Create instance of the MAX function class
        /// </summary>
        public FunctionMAX(int locationId) {
            string[] local = { "MAX", "STØRST", "MAX", "MAX", "MAX", "MAX", "MÁXIMO" };

            _ID = 0x07;
            _Name = "MAX";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            // One parameter class per possible argument.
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
            // Seeding with the first element avoids a sentinel value, but at least one argument is
            // needed, as _MinPar requires. For 3, 9, 4 the result is 9.
            double max = dblParam[0];

            foreach (double param in dblParam)
                if (param > max) max = param;

            return max;
        }
    }
}
