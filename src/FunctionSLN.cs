namespace Docs.Excel {
    /// <summary>
    /// Executes the SLN excel function
    /// </summary>
    internal class FunctionSLN : Function {
        /// <summary>
        /// Create instance of the SLN function class
        /// </summary>
        public FunctionSLN(int locationId) {
            string[] local = { "SLN", "LINAVS", "LIA", "SLN", "AMORLIN", "AMMORT.COST", "AMORT" };

            _ID = 0x8E;
            _Name = "SLN";
            LocalName = local[locationId];
            _MinPar = 3;
            _MaxPar = 3;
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
            double[] dblParam = Functions.ObjectToDouble(Values);
            // Cost is at index 2, salvage at 1 and life at 0. Cost 10000, salvage 1000 and life 9
            // give 1000 per period. A zero life yields infinity or NaN, not an exception.
            return (dblParam[2] - dblParam[1]) / dblParam[0];
        }
    }
}
