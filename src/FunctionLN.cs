/*
 * Computes the natural logarithm of the value converted to double, with one argument slot and a
 * localized name chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    class FunctionLN : Function
    {
        public FunctionLN(int locationId)
        {
            string[] localName = { "LN", //EN
                                         "LN", //NO
                                         "LN", //DE
                                         "LN", //ES
                                         "LN", //FR
                                         "LN", //IT
                                         "LN" //PT
            };

            _ID = 22;
            _Name = "LN";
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
            // Math.Log returns negative infinity for 0 and NaN for negative input instead of
            // throwing; e gives 1.
            return Math.Log(parameters[0]);
        }
    }
}
