/*
 * Formats a number as currency text. It rounds the value through FunctionROUND to the requested
 * decimal count, which defaults to 2, writes the result in the current culture and appends that
 * culture's currency symbol.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    class FunctionDOLLAR : Function
    {
        /// <summary>
        /// Used only to construct the FunctionROUND helper.
        /// </summary>
        private int locationId;
        public FunctionDOLLAR(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "DOLLAR", //EN
                                         "VALUTA", //NO
                                         "DM", //DE
                                         "MONEDA", //ES
                                         "EURO", //FR
                                         "VALUTA", //IT
                                         "MOEDA" //PT
            };

            _ID = 13;
            _Name = "DOLLAR";
            _MinPar = 1;
            LocalName = localName[locationId];
            _MaxPar = 2;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }


        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            double value;
            double decimalValue;

            string result = "";

            // With one value, that value is the amount; with two, index 1 is the amount and index
            // 0 the decimal count. Any other count throws.
            if (values.Length == 1)
            {
                value = values[0];
                decimalValue = 2;
            }
            else
                if (values.Length == 2)
                {
                    value = values[1];
                    decimalValue = values[0];
                }
                else
                    throw new Exception("Incorrect of number of values.");
            CultureInfo current = CultureInfo.CurrentCulture;
            double rounded = Convert.ToDouble(new FunctionROUND(locationId).Calculate(value, decimalValue), current);
            // Convert.ToString writes the shortest form, with no group separators and no trailing
            // zeros, so a rounded 3.5 reads "3.5" even when two decimals are requested.
            result = Convert.ToString(rounded, current);
            // The symbol goes after the number whatever the culture's own currency pattern, so
            // en-US gives "3.5$".
            result += current.NumberFormat.CurrencySymbol;
            return result;
        }
    }
}
