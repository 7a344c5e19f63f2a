/*
 * Turns a year, month and day into a serial day number. The array overload reads the year from
 * index 2, the month from index 1 and the day from index 0. The integer overload, also used by
 * FunctionDATEVALUE, normalizes the date with DateTime and then counts days from the start of
 * 1900.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    class FunctionDATE : Function
    {
        public FunctionDATE(int locationId)
        {
            string[] localName = { "DATE", //EN
                                         "DATO", //NO
                                         "DATUM", //DE
                                         "FECHA", //ES
                                         "DATE", //FR
                                         "DATA", //IT
                                         "DATA" //PT

            };
            _ID = 65;
            _Name = "DATE";
            LocalName = localName[locationId];
            _MinPar = 3;
            _MaxPar = 3;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            for (int i = 0; i < _MaxPar; i++)
                _ParamClass[i] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            int year = Convert.ToInt32(values[2]);
            int month = Convert.ToInt32(values[1]);
            int day = Convert.ToInt32(values[0]);


            return Calculate(year, month, day);
        }

        public double Calculate(int Year, int Month, int Day)
        {
            long result = 0;
            DateTime date = new DateTime(1900, 2, 28);
            // Years 1 to 1899 are taken as offsets from 1900, so 99 becomes 1999; years above 9999
            // or below 0 throw.
            if (Year > 0 & Year <= 1899)
                Year += 1900;
            if (Year < 0 | Year > 9999)
                throw new Exception("Incorrect value of year.");
            // Month and day overflow carry over: month 14 lands in February of the next year, and
            // day 0 gives the last day of the month before.
            DateTime dateTime = new DateTime(Year, 1, 1);
            dateTime = dateTime.AddMonths(Month - 1);
            dateTime = dateTime.AddDays((Day - 1));
            Year = dateTime.Year;
            Month = dateTime.Month;
            Day = dateTime.Day;
            // Adds every day of each whole year from 1900 up to the target year, then the whole
            // months of that year, then the day itself.
            for (int i = 1900; i < Year; i++)
            {
                for (int j = 1; j <= 12; j++)
                    result += DateTime.DaysInMonth(i, j);
            }
            for (int i = 1; i < Month; i++)
                result += DateTime.DaysInMonth(Year, i);
            result += Day;
            // For 1900-03-01 the count is 31 + 28 + 1 = 60, and the date is after 28 February, so
            // the result is 61; 1900-01-01 gives 1.
            if (dateTime > date)
                result++;

            return Convert.ToDouble(result);
        }
    }
}
