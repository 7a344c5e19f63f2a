/*
 * Computes a factorial by multiplying 1 through n in a double. The array overload reads index 0,
 * and the single-object overload lets FunctionCOMBIN pass a bare value.
 */
using System;

namespace Docs.Excel
{
    /// <summary>
    /// Spreadsheet FACT: n! as a double, so 21! and above keep their size, as in the spreadsheet.
    /// </summary>
    class FunctionFACT : Function
    {
        public FunctionFACT(int locationId)
        {
            string[] localName = { "FACT", //EN
                                         "FAKULTET", //NO
                                         "FAKULTÄT", //DE
                                         "FACT", //ES
                                         "FACT", //FR
                                         "FATTORIALE", //IT
                                         "FACTORIAL" //PT
            };

            _ID = 184;
            _Name = "FACT";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        public override object Calculate(object[] Values)
        {
            // Convert.ToInt32 rounds to the nearest integer with halves to even, so 4.5 gives 4! =
            // 24; an n of zero or below skips the loop and returns 1.
            int n = Convert.ToInt32(Values[0]);
            double result = 1;
            for (int i = 1; i <= n; i++)
                result *= i;

            // A double holds values up to 170!, so 171 and above give positive infinity.
            return result;
        }

        public object Calculate(object Value)
        {
            int n = Convert.ToInt32(Value);
            double result = 1;
            for (int i = 1; i <= n; i++)
                result *= i;

            return result;
        }
    }
}
