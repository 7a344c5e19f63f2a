/*
 * Computes e raised to the value converted to double, with one argument slot and a localized name
 * chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    class FunctionEXP : Function
    {
        public FunctionEXP(int locationId)
        {
            string[] localName = { "EXP", //EN
                                         "EKSP", //NO
                                         "EXP", //DE
                                         "EXP", //ES
                                         "EXP", //FR
                                         "EXP", //IT
                                         "EXP" //PT
            };

            _ID = 21;
            _Name = "EXP";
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

            // Math.Exp returns positive infinity above about 709.78 and 0 for very negative input;
            // 1 gives about 2.71828.
            return Math.Exp(parameters[0]);
        }
    }
}
