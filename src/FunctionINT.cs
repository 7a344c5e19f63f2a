/*
 * Rounds a value down toward negative infinity by truncating it and then stepping negative
 * non-integers down by one.
 */
using System;

namespace Docs.Excel
{
    class FunctionINT : Function
    {
        public FunctionINT(int locationId)
        {
            string[] localName = { "INT", //EN
                                         "HELTALL", //NO
                                         "GANZZAHL", //DE
                                         "ENTERO", //ES
                                         "ENT", //FR
                                         "INT", //IT
                                         "INT" //PT
            };
            _ID = 25;
            _Name = "INT";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] values)
        {
            double[] parameters = Functions.ObjectToDouble(values);
            double sign = Math.Sign(parameters[0]);
            double result = Math.Truncate(parameters[0]);
            // Truncation moves negatives toward zero, so -2.5 becomes -2 and then -3; 2.5 stays 2,
            // and -3 is already whole so it stays -3.
            if (sign < 0 && result != parameters[0])
                result--;
            return result;
        }
    }
}
