using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the MONTH excel function
    /// </summary>
    internal class FunctionMONTH : Function {
        /// <summary>
        /// Create instance of the MONTH function class
        /// </summary>
        public FunctionMONTH(int locationId) {
            string[] local = { "MONTH", "MÅNED", "MONAT", "MES", "MOIS", "MESE", "MÊS" };

            _ID = 0x44;
            _Name = "MONTH";
            LocalName = local[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            double[] dblParam = Functions.ObjectToDouble(Values);
            // Serial 1 maps to 1 January 1900, one day after this base.
            DateTime initDate = new DateTime(1899, 12, 31, 0, 0, 0);
            // Serials from 59 up lose a day to absorb the 29 February 1900 that serial numbers
            // count. Serial 61 becomes 60 days after the base, 1 March 1900.
            if (dblParam[0] >= 59) dblParam[0] -= 1;
            initDate = initDate.AddDays(dblParam[0]);
            // Returns an int month from 1 to 12.
            return initDate.Month;
        }
    }
}
