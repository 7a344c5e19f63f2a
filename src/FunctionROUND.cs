using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the ROUND excel function
    /// </summary>
    internal class FunctionROUND : Function {
        /// <summary>
        /// Create instance of the ROUND function class
        /// </summary>
        public FunctionROUND(int locationId) {
            string[] local = { "ROUND", "AVRUND", "RUNDEN", "REDONDEAR", "ARRONDI", "ARROTONDA", "ARRED" };

            _ID = 0x1B;
            _Name = "ROUND";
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
            double[] param = Functions.ObjectToDouble(Values);
            // Index 1 is the value and index 0 the digit count.
            return Calculate(param[1], param[0]);
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="value1">value</param>
        /// <param name="value2">number of digits</param>
        /// <returns>function value</returns>
        public object Calculate(double value1, double value2) {
            // Negative digits round to the left of the decimal point, positive ones to the right.
            int sign = Math.Sign(value2);
            double result = 0;
            if (sign < 0) {
                // factor becomes 10 to the minus digit count. For ROUND(1250, -2) it is 0.01: 12.5
                // rounds to 13, and dividing back gives 1300.
                double factor = 0.1;
                // Dropping the fraction first cannot change the result, since the halfway points
                // (5, 50, ...) are whole numbers.
                value1 = Math.Truncate(value1);
                value2 = Math.Abs(value2);
                for (byte l = 1; l < value2; l++) factor *= 0.1;
                double resMltp = value1 * factor;
                double tmp = Math.Round(resMltp, MidpointRounding.AwayFromZero);
                result = tmp / factor;
            }

            if (sign == 0) result = Math.Round(value1, MidpointRounding.AwayFromZero);

            // Midpoints go away from zero, so ROUND(1.25, 1) gives 1.3 rather than the banker's
            // 1.2. Math.Round throws if the digit count exceeds 15.
            if (sign > 0) result = Math.Round(value1, Convert.ToInt32(value2), MidpointRounding.AwayFromZero);

            return result;
        }
    }
}
