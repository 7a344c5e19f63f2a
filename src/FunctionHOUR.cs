/*
 * Returns, as a double from 0 to 23, the hour of the DateTime that Functions.ExcelDateToCSharp
 * builds from the values.
 */
using System;

namespace Docs.Excel
{
    class FunctionHOUR : Function
    {
        public FunctionHOUR(int locationId)
        {
            // Localized names in the order EN, NO, DE, ES, FR, IT, PT, indexed by locationId.
            string[] localName = { "HOUR", //EN
                                         "TIME", //NO
                                         "STUNDE", //DE
                                         "HORA", //ES
                                         "HEURE", //FR
                                         "ORA", //IT
                                         "HORA" //PT
            };
            _ID = 71;
            _Name = "HOUR";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            return Convert.ToDouble(Functions.ExcelDateToCSharp(Values).Hour);
        }
    }
}
