/*
 * Turns a numeric code into a single character after converting the value to double and checking
 * its upper bound.
 */
using System;

namespace Docs.Excel
{
    class FunctionCHAR : Function
    {
        public FunctionCHAR(int locationId)
        {
            string[] localName = { "CHAR", //EN
                                         "TEGNKODE", //NO
                                         "ZEICHEN", //DE
                                         "CARACTER", //ES
                                         "CAR", //FR
                                         "CODICE.CARATT", //IT
                                         "CARÁCT"  //PT
            };

            _ID = 111;
            _Name = "CHAR";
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

            // Only codes above 255 are rejected here; a negative value reaches Convert.ToByte,
            // which throws an OverflowException.
            if (values[0] > 255)
                throw new Exception("Incorrect value of char");

            // Convert.ToByte rounds to the nearest integer with halves to even, so 65.5 becomes 66
            // and the result is 'B'.
            byte code = Convert.ToByte(values[0]);

            return (char)code;
        }
    }
}
