/*
 * Joins the text forms of up to 30 values into one string, reading the array from its last index
 * to its first.
 */
using System;

namespace Docs.Excel
{
    class FunctionCONCATENATE : Function
    {
        public FunctionCONCATENATE(int locationId)
        {
            string[] localName = { "CONCATENATE", //EN
                                         "KJEDE.SAMMEN", //NO
                                         "VERKETTEN", //DE
                                         "CONCATENAR", //ES
                                         "CONCATENER", //FR
                                         "CONCATENA", //IT
                                         "CONCATENAR" //PT
            };
            _ID = 336;
            _Name = "CONCATENATE";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
                _ParamClass[i] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            string result = "";
            string[] texts = new string[Values.Length];
            // Copies Values from the highest index down, so an array holding "b" then "a" yields
            // "a" then "b" and joins to "ab".
            int sourceIndex = Values.Length - 1;
            for (int i = 0; i < Values.Length; i++)
            {
                // Convert.ToString gives an empty string for null, so a null value adds nothing.
                texts[i] = Convert.ToString(Values[sourceIndex]);
                sourceIndex--;
            }
            foreach (string s in texts)
            {
                result += s;
            }

            return result;
        }
    }
}
