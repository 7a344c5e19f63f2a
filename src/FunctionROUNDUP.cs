using System;

namespace Docs.Excel {
    /// <summary>
    /// Executes the ROUNDUP excel function
    /// </summary>
    internal class FunctionROUNDUP : Function {
        /// <summary>
        /// Create instance of the ROUNDUP function class
        /// </summary>
        public FunctionROUNDUP(int locationId) {
            string[] local = { "ROUNDUP", "AVRUND.OPP", "AUFRUNDEN", "REDONDEAR.MAS", "ARRONDI.SUP", "ARROTONDA.PER.ECC", "ARRED.PARA.CIMA" };

            _ID = 0xD4;
            _Name = "ROUNDUP";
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

            // Index 0 is the digit count and index 1 the value. Unlike ROUNDDOWN, the value is
            // divided by factor, so positive digits use powers of 0.1.
            int sign = Math.Sign(dblParam[0]);
            double result = 0;
            double factor = 0;
            // Two digits make factor 0.01, and minus two digits make it 100.
            if (sign > 0) {
                factor = 0.1;
                dblParam[0] = Math.Abs(dblParam[0]);
                for (byte I = 1; I < dblParam[0]; I++) factor *= 0.1;
            }
            if (sign == 0) factor = 1;
            if (sign < 0) {
                factor = 10;
                dblParam[0] = Math.Abs(dblParam[0]);
                for (byte I = 1; I < dblParam[0]; I++) factor *= 10;
            }
            // A quotient within 15 digits of a whole number is that number, so 0.1+0.2 to one
            // digit stays 0.3.
            double resDiv = MathUtilities.snapToWhole(dblParam[1] / factor);
            double resTrn = Math.Truncate(resDiv);
            // Any remainder after truncation moves the quotient one away from zero. ROUNDUP(3.21, 1)
            // goes through 32.1 and 33 to 3.3, ROUNDUP(-3.21, 1) to -3.3. With zero digits the
            // result is the next whole number away from zero.
            if (resDiv - resTrn != 0) resTrn += Math.Sign(resDiv);
            result = resTrn * factor;

            return result;
        }
    }
}
