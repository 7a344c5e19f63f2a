/*
 * Computes the number of combinations by building three factorials with FunctionFACT and dividing;
 * index 1 holds n and index 0 holds k.
 */
using System;

namespace Docs.Excel
{
    class FunctionCOMBIN : Function
    {
        /// <summary>
        /// Kept only to construct the FunctionFACT helpers with the same locale index.
        /// </summary>
        private int locationId;

        public FunctionCOMBIN(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "COMBIN", //EN
                                         "KOMBINASJON", //NO
                                         "KOMBINATIONEN", //DE
                                         "COMBINAT", //ES
                                         "COMBIN", //FR
                                         "COMBINAZIONE", //IT
                                         "COMBIN" //PT
            };

            _ID = 276;
            _Name = "COMBIN";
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
            // Convert.ToInt32 rounds to the nearest integer, with halves to even, before n - k is
            // formed for the third factorial.
            int value1 = Convert.ToInt32(Values[1]);
            int value2 = Convert.ToInt32(Values[0]);
            // Each factorial uses a fresh FunctionFACT and its single-object Calculate overload,
            // which returns a boxed double.
            double dValue1 = Convert.ToDouble(new FunctionFACT(locationId).Calculate(Values[1]));
            double dValue2 = Convert.ToDouble(new FunctionFACT(locationId).Calculate(Values[0]));
            double dValue3 = Convert.ToDouble(new FunctionFACT(locationId).Calculate(value1 - value2));
            // n! / (k! * (n - k)!). For n = 5 and k = 2 this is 120 / (2 * 6) = 10. Factorials
            // come back as double, so an n above 20 keeps its size.
            double result = dValue1 / (dValue2 * dValue3);

            return result;
        }
    }
}
