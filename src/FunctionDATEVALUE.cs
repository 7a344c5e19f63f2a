/*
 * Parses a date text with the current culture and hands its year, month and day to FunctionDATE,
 * so the result is the same serial day number.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    class FunctionDATEVALUE : Function
    {
        /// <summary>
        /// Stored only to build the FunctionDATE helper.
        /// </summary>
        private int locationId;
        public FunctionDATEVALUE(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "DATEVALUE", //EN
                                         "DATOVERDI", //NO
                                         "DATWERT", //DE
                                         "FECHANUMERO", //ES
                                         "DATEVAL", //FR
                                         "DATA.VALORE", //IT
                                         "DATA.VALOR" //PT
            };
            _ID = 140;
            _Name = "DATEVALUE";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            // DateTime.Parse uses the current culture, so the order of day and month in the text
            // follows the machine's settings; text it cannot read throws a FormatException.
            string date = Convert.ToString(Values[0], CultureInfo.CurrentCulture);
            DateTime parsed = DateTime.Parse(date);
            // The time of day is dropped, and only the date parts reach FunctionDATE.
            return new FunctionDATE(locationId).Calculate(parsed.Year, parsed.Month, parsed.Day);
        }
    }
}
