/*
 * Computes the arc tangent of the value converted to double and registers the function under its
 * seven localized names.
 */
using System;

namespace Docs.Excel
{
    class FunctionARCTAN : Function
    {
        public FunctionARCTAN(int locationId)
        {
            // Names are ordered EN, NO, DE, ES, FR, IT, PT, so locationId must be 0 to 6; any
            // other index throws when LocalName is set.
            string[] localName = { "ATAN", //EN
                                         "ARCTAN", //NO
                                         "ARCTAN", //DE
                                         "ATAN", //ES
                                         "ATAN", //FR
                                         "ARCTAN", //IT
                                         "ATAN" //PT
            };

            _ID = 18;
            _Name = "ATAN";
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
            // Math.Atan returns radians strictly between -π/2 and π/2, so 1 gives about 0.785.
            return System.Math.Atan(parameters[0]);
        }
    }
}
