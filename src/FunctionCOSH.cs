/*
 * Computes the hyperbolic cosine of the value converted to double, with one argument slot and a
 * localized name chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOSH : Function
    {
        public FunctionCOSH(int locationId)
        {
            string[] localName = { "COSH", //EN
                                         "COSH", //NO
                                         "COSH", //DE
                                         "COSH", //ES
                                         "COSH", //FR
                                         "COSH", //IT
                                         "COSH" //PT
            };

            _ID = 230;
            _Name = "COSH";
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
            // Math.Cosh is at least 1 for finite input, so 0 gives 1; magnitudes above about 710
            // give positive infinity.
            return System.Math.Cosh(values[0]);
        }
    }
}
