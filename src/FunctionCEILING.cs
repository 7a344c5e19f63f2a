/*
 * Rounds a number up to a multiple. The array overload converts the values to doubles and passes
 * index 1 as the number and index 0 as the multiple to the double overload, which other functions
 * can also call directly.
 */
using System;

namespace Docs.Excel
{
    class FunctionCEILING : Function
    {
        public FunctionCEILING(int locationId)
        {
            string[] localName = { "CEILING", //EN
                                         "AVRUND.GJELDENDE.MULTIPLUM", //NO
                                         "OBERGRENZE", //DE
                                         "MULTIPLO.SUPERIOR", //ES
                                         "PLAFOND", //FR
                                         "ARROTONDA.ECCESSO", //IT
                                         "ARRED.EXCESSO"  //PT
            };

            _ID = 288;
            _Name = "CEILING";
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
            return Calculate(values[1], values[0]);
        }

        /// <summary>
        /// Divides, truncates, and adds one whenever the quotient had a fraction. For 7 and 3 this
        /// is 7 / 3 = 2.33, truncated to 2, raised to 3, times 3 gives 9; 6 and 3 give exactly 6.
        /// </summary>
        public object Calculate(double value1, double value2)
        {
            double quotient = value1 / value2;
            double rounded = Math.Truncate(quotient);
            if ((quotient - rounded) != 0)
                rounded += 1;
            double result = rounded * value2;

            return result;
        }
    }
}
