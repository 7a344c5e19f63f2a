/*
 * Computes a base-10 logarithm, or a logarithm in a given base when two values are passed.
 */
using System;

namespace Docs.Excel
{
    class FunctionLOG : Function
    {
        public FunctionLOG(int locationId)
        {
            string[] localName = { "LOG", //EN
                                         "LOG", //NO
                                         "LOG", //DE
                                         "LOG", //ES
                                         "LOG", //FR
                                         "LOG", //IT
                                         "LOG" //PT
            };

            _ID = 109;
            _Name = "LOG";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 2;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }
        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            if (values.Length == 1)
                return Math.Log10(values[0]);
            // With two values, index 1 is the number and index 0 the base, so 8 and 2 give 3; a
            // base of 1 gives NaN.
            return Math.Log(values[1], values[0]);
        }
    }
}
