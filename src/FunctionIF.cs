using System;
using System.Globalization;

namespace Docs.Excel
{
    /// <summary>
    /// Spreadsheet IF with 2 or 3 arguments. It returns one of them unchanged, so the result class
    /// is 'R'.
    /// </summary>
    class FunctionIF : Function
    {
        public FunctionIF(int locationId)
        {
            string[] localName = { "IF", //EN
                                         "HVIS", //NO
                                         "WENN", //DE
                                         "SI", //ES
                                         "SI", //FR
                                         "SE", //IT
                                         "SE" //PT
            };
            _ID = 1;
            _Name = "IF";
            LocalName = localName[locationId];
            _MinPar = 2;
            _MaxPar = 3;
            _RetClass = 'R';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'R';
            _ParamClass[2] = 'R';
        }

        override public object Calculate(object[] values)
        {
            // Last-first order: the condition is the last element, the then-value comes next, and
            // the else-value is at index 0.
            if (values.Length == 3)
            {
                // A condition whose text is exactly "true" or that is a nonzero number picks the
                // then-value. Anything else picks the else-value.
                if (Convert.ToString(values[2]) == "true" || (Functions.IsDouble(values[2]) && Convert.ToDouble(values[2], new CultureInfo("en-US", false)) != 0))
                    return values[1];
                else
                    return values[0];
            }
            else
            {
                // Without an else-argument, any other condition returns the bool false.
                if (Convert.ToString(values[1]) == "true" || (Functions.IsDouble(values[1]) && Convert.ToDouble(values[1], new CultureInfo("en-US", false)) != 0))
                    return values[0];
                else
                    return false;
            }
        }
    }
}
