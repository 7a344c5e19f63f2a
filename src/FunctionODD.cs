using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the ODD excel function
    /// </summary>
    internal class FunctionODD : Function {
        private int locationId;
        /// <summary>
        /// Create instance of the ODD function class
        /// </summary>
        public FunctionODD(int locationId) {
            // Stored so the CEILING helper is built with the same language index.
            this.locationId = locationId;
            string[] local = { "ODD", "AVRUND.TIL.ODDETALL", "UNGERADE", "REDONDEA.IMPAR", "IMPAIR", "DISPARI", "ÍMPAR" };

            _ID = 0x12A;
            _Name = "ODD";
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

            int sign = Math.Sign(dblParam[0]);

            double abs = Math.Abs(dblParam[0]);

            // Works on the magnitude and restores the sign at the end, so negative and positive
            // inputs are treated alike.
            double Result = Convert.ToDouble(new FunctionCEILING(locationId).Calculate(abs, Convert.ToDouble(sign)));

            // An even value is raised by one to become odd, so 4 becomes 5.
            if (Result % 2 == 0) Result++;

            if (sign < 0) Result = Result * -1;

            return Result;
        }
    }
}
