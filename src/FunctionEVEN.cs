/*
 * Rounds a value up to an even integer by magnitude. It takes the ceiling of the absolute value
 * through FunctionCEILING, moves an odd result up by one and restores the sign.
 */
using System;

namespace Docs.Excel
{
    class FunctionEVEN : Function
    {
        private int locationId;
        public FunctionEVEN(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "EVEN", //EN
                                         "AVRUND.TIL.PARTALL", //NO
                                         "GERADE", //DE
                                         "REDONDEA.PAR", //ES
                                         "PAIR", //FR
                                         "PARI", //IT
                                         "PAR" //PT
            };
            _ID = 279;
            _Name = "EVEN";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            int sign = Math.Sign(values[0]);
            double abs = Math.Abs(values[0]);
            // Passing the sign as the multiple makes FunctionCEILING round to a whole number; for
            // 2.5 the sign is 1, so 2.5 becomes 3.
            double result = Convert.ToDouble(new FunctionCEILING(locationId).Calculate(abs, Convert.ToDouble(sign)));
            // An odd ceiling moves up one, so 3 becomes 4, while 2 stays 2.
            if ((result % 2) != 0)
                result++;
            if (sign < 0)
                result = 0 - result;

            return result;
        }
    }
}
