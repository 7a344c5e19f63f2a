namespace Docs.Excel {
    /// <summary>
    /// Executes the PRODUCT excel function
    /// </summary>
    internal class FunctionPRODUCT : Function {
        /// <summary>
        /// Create instance of the PRODUCT function class
        /// </summary>
        public FunctionPRODUCT(int locationId) {
            string[] local = { "PRODUCT", "PRODUKT", "PRODUKT", "PRODUCTO", "PRODUIT", "PRODOTTO", "PRODUTO" };

            _ID = 0xB7;
            _Name = "PRODUCT";
            LocalName = local[locationId];

            // Zero arguments are allowed. The product then stays at its starting value of 1.
            _MinPar = 0;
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
            double[] param = Functions.ObjectToDouble(Values);

            double prod = 1;
            // Each argument multiplies in turn, so 2, 3, 4 gives 24. Overflow goes to infinity
            // rather than throwing.
            for (int I = 0; I < param.Length; I++) prod *= param[I];

            return prod;
        }
    }
}
