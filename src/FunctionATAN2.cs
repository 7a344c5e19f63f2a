/*
 * Computes the angle of a point from two values converted to double, with a localized name chosen
 * by locationId.
 */
using System;

namespace Docs.Excel
{
    class FunctionATAN2 : Function
    {
        public FunctionATAN2(int locationId)
        {
            string[] localName = { "ATAN2", //EN
                                         "ARCTAN2", //NO
                                         "ARCTAN2", //DE
                                         "ATAN2", //ES
                                         "ATAN2", //FR
                                         "ARCTAN2", //IT
                                         "ATAN2" //PT
            };
            _ID = 97;
            _Name = "ATAN2";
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
            // Math.Atan2 takes y then x, so index 0 is the y coordinate and index 1 the x
            // coordinate; 1 and 1 give π/4, and two zeros give 0 rather than an error.
            return Math.Atan2(values[0], values[1]);
        }
    }
}
