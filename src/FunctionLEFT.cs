/*
 * Returns the leading characters of a value's text. With one value it takes one character; with
 * two, it reads the text from index 1 and the count from index 0.
 */
using System;

namespace Docs.Excel
{
    class FunctionLEFT : Function
    {
        public FunctionLEFT(int locationId)
        {
            string[] localName = { "LEFT", //EN
                                         "VENSTRE", //NO
                                         "LINKS-", //DE
                                         "IZQUIERDA", //ES
                                         "GAUCHE", //FR
                                         "SINISTRA", //IT
                                         "ESQUERDA" //PT
            };

            _ID = 115;
            _Name = "LEFT";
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
            int nrOfParameters = Values.Length;
            int NoOfChars = 1;
            string text;
            if (nrOfParameters == 2)
            {
                text = Convert.ToString(Values[1]);
                NoOfChars = Convert.ToInt32(Values[0]);
            }
            else
            {
                text = Convert.ToString(Values[0]);
            }
            // Counts longer than the text are cut to its length, so "Hi" with 5 gives "Hi", while
            // "Hello" with 3 gives "Hel". A negative count is not clamped and makes Substring
            // throw ArgumentOutOfRangeException.
            if (NoOfChars > text.Length)
                NoOfChars = text.Length;
            return text.Substring(0, NoOfChars);
        }
    }
}
