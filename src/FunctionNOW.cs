using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the NOW excel function
    /// </summary>
    internal class FunctionNOW : Function {
        private int locationId;
        /// <summary>
        /// Create instance of the NOW function class
        /// </summary>
        public FunctionNOW(int locationId) {
            // Kept only to build the FunctionDATE used for the whole-day part.
            this.locationId = locationId;
            string[] local = { "NOW", "NÅ", "JETZT", "AHORA", "MAINTENANT", "ADESSO", "AGORA" };

            _ID = 0x4a;
            _Name = "NOW";
            LocalName = local[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
        }

        /// <summary>
        /// Calculates the value for the function
        /// </summary>
        /// <param name="Values">array of function parameters</param>
        /// <returns>function value</returns>
        public override object Calculate(object[] Values) {
            double resultD, dayFraction;
            double seconds = 0;
            DateTime current = DateTime.Now;
            // Day, month and year are passed in that order. The date part comes from DATE, the
            // time part from the steps below.
            resultD = Convert.ToDouble(new FunctionDATE(locationId).Calculate(current.Day, current.Month, current.Year));

            seconds += current.Hour * 3600;
            seconds += current.Minute * 60;
            seconds += current.Second;

            // Turns seconds since midnight into a fraction of a day. Noon, 43200 seconds, comes
            // out as 0.5.
            dayFraction = seconds * 1157407407;
            dayFraction *= 0.00001;
            // Rounding before the last scaling leaves at most nine decimals in the time fraction.
            dayFraction = Math.Round(dayFraction);
            dayFraction *= 0.000000001;

            resultD += dayFraction;

            return resultD;
        }
    }
}
