/*
 * Computes the arc sine of the value converted to double, with one argument slot and a localized
 * name chosen by locationId.
 */
using System;

namespace Docs.Excel
{
    class FunctionASIN : Function
    {
        public FunctionASIN(int locationId)
        {
            // Indexed by locationId in the order EN, NO, DE, ES, FR, IT, PT.
            string[] localName = { "ASIN",//EN
                                         "ARCSIN", //NO
                                         "ARCSIN", //DE
                                         "ASENO", //ES
                                         "ASIN", //FR
                                         "ARCSEN", //IT
                                         "ASEN" //PT
            };

            _ID = 98;
            _Name = "ASIN";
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
            // Math.Asin gives radians in [-π/2, π/2], and NaN for input outside [-1, 1] such as 2.
            return Math.Asin(values[0]);
        }
    }
}
