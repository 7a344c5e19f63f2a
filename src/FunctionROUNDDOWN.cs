using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the ROUNDDOWN excel function
    /// </summary>
    internal class FunctionROUNDDOWN : Function {
        /// <summary>
        /// Create instance of the ROUNDDOWN function class
        /// </summary>
        public FunctionROUNDDOWN(int locationId) {
            string[] local = { "ROUNDDOWN", "AVRUND.NED", "ABRUNDEN", "REDONDEAR.MENOS", "ARRONDI.INF", "ARROTONDA.PER.DIF", "ARRED.PARA.BAIXO" };

            _ID = 0xD5;
            _Name = "ROUNDDOWN";
            LocalName = local[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            double[] dblParam = Functions.ObjectToDouble(Values);

            // Index 0 is the digit count and index 1 the value.
            int sign = Math.Sign(dblParam[0]);
            double result = 0;
            double factor = 0;
            // factor is 10 to the minus count for negative digits and 10 to the count for positive
            // ones. The value is scaled, truncated and scaled back.
            if (sign < 0) {
                factor = 0.1;
                dblParam[0] = Math.Abs(dblParam[0]);
                for (byte I = 1; I < dblParam[0]; I++) factor *= 0.1;
            }

            // Zero digits simply drop the fraction.
            if (sign == 0) return Math.Truncate(dblParam[1]);

            if (sign > 0) {
                factor = 10;
                dblParam[0] = Math.Abs(dblParam[0]);
                for (byte I = 1; I < dblParam[0]; I++) factor *= 10;
            }
            // A product within 15 digits of a whole number is that number, so 0.29 * 100 is 29.
            double resMltp = MathUtilities.snapToWhole(dblParam[1] * factor);
            // Truncation moves toward zero, so ROUNDDOWN(-2.57, 1) gives -2.5. ROUNDDOWN(1299, -2)
            // goes through 12.99 and 12 to 1200.
            double resTrn = Math.Truncate(resMltp);
            result = resTrn / factor;
            return result;
        }
    }
}
