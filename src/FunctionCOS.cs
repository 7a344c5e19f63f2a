/*
 * Computes the cosine of the value converted to double, treating it as radians, with one argument
 * slot.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOS : Function
    {
        public FunctionCOS(int locationId)
        {
            // Every locale uses the same name, but the seven entries still keep locationId 0 to 6
            // valid.
            string[] localName = { "COS", //EN
                                         "COS", //NO
                                         "COS", //DE
                                         "COS", //ES
                                         "COS", //FR
                                         "COS", //IT
                                         "COS" //PT
            };

            _ID = 16;
            _Name = "COS";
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
            // Math.Cos takes radians, so π gives -1 and 0 gives 1.
            return System.Math.Cos(values[0]);
        }
    }
}
