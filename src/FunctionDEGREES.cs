/*
 * Converts an angle in radians, taken from the value converted to double, to degrees.
 */
using System;

namespace Docs.Excel
{
    class FunctionDEGREES : Function
    {
        public FunctionDEGREES(int locationId)
        {
            // Names follow locale order EN, NO, DE, ES, FR, IT, PT.
            string[] localName = { "DEGREES", //EN
                                         "GRADER", //NO
                                         "GRAD", //DE
                                         "GRADOS", //ES
                                         "DEGRES", //FR
                                         "GRADI", //IT
                                         "GRAUS" //PT
            };

            _ID = 343;
            _Name = "DEGREES";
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
            // Multiplies by 180 before dividing by π, so π gives 180 and 1 gives about 57.2958.
            return values[0] * 180 / Math.PI;
        }
    }
}
