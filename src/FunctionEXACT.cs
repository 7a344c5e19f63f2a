/*
 * Compares the text forms of two values and returns true only when they match exactly.
 */
using System;

namespace Docs.Excel
{
    class FunctionEXACT : Function
    {
        public FunctionEXACT(int locationId)
        {
            string[] localName = { "EXACT", //EN
                                         "EKSAKT", //NO
                                         "IDENTISCH", //DE
                                         "IGUAL", //ES
                                         "EXACT", //FR
                                         "ESATTO", //IT
                                         "EXACTO" //PT
            };

            _ID = 117;
            _Name = "EXACT";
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
            string text1 = Convert.ToString(Values[1]);
            string text2 = Convert.ToString(Values[0]);
            // String == is an ordinal, case-sensitive comparison, so "Abc" and "abc" differ;
            // doubles are compared as their Convert.ToString text, so 1 and 1.0 both read "1" and
            // match.
            if (text1 == text2)
                return true;
            else
                return false;
        }
    }
}
