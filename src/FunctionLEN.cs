/*
 * Returns the number of characters in a value's text form, as an int.
 */
using System;

namespace Docs.Excel
{
    class FunctionLEN : Function
    {
        public FunctionLEN(int locationId)
        {
            string[] localName = { "LEN", //EN
                                         "LENGDE", //NO
                                         "LÄNGE", //DE
                                         "LARGO", //ES
                                         "NBCAR", //FR
                                         "LUNGHEZZA", //IT
                                         "NÚM.CARACT" //PT
            };

            _ID = 32;
            _Name = "LEN";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            // Convert.ToString gives an empty string for null, so a null value has length 0; a
            // double such as 12.5 is measured as its text, which has 4 characters.
            string text = Convert.ToString(Values[0]);
            return text.Length;
        }
    }
}
