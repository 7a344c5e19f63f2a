using System;

namespace Docs.Excel
{
    /// <summary>
    /// Spreadsheet FLOOR: the number is in values[1] and the multiple in values[0], since the
    /// arguments arrive last first.
    /// </summary>
    class FunctionFLOOR : Function
    {
        public FunctionFLOOR(int locationId)
        {
            string[] localName = { "FLOOR", //EN
                                         "AVRUND.GJELDENDE.MULTIPLUM.NED", //NO
                                         "UNTERGRENZE", //DE
                                         "MULTIPLO.INFERIOR", //ES
                                         "PLANCHER", //FR
                                         "ARROTONDA.DIFETTO", //IT
                                         "ARRED.DEFEITO" //PT
            };
            _ID = 285;
            _Name = "FLOOR";
            LocalName = localName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            // A quotient within 15 digits of a whole number is that number, so 0.3 / 0.1 is 3.
            double value1 = MathUtilities.snapToWhole(values[1] / values[0]);
            // A positive multiple rounds down. For example, 7 and 3 give 7 / 3 = 2.33, floored to 2,
            // times 3 = 6, and -7 and 3 give -9. A negative multiple truncates toward zero.
            double value2 = values[0] > 0 ? Math.Floor(value1) : Math.Truncate(value1);
            double result = value2 * values[0];

            return result;
        }

    }
}
