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
            double value1 = values[1] / values[0];
            // Truncation goes toward zero. For example, 7 and 3 give 7 / 3 = 2.33, truncated to 2,
            // times 3 = 6.
            double value2 = Math.Truncate(value1);
            double result = (double)value2 * values[0];

            return result;
        }

    }
}
