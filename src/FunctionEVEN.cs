using System;

namespace Docs.Excel
{
    /// <summary>
    /// Spreadsheet EVEN: works on the absolute value and restores the sign at the end.
    /// </summary>
    class FunctionEVEN : Function
    {
        private int locationId;
        public FunctionEVEN(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "EVEN", //EN
                                         "AVRUND.TIL.PARTALL", //NO
                                         "GERADE", //DE
                                         "REDONDEA.PAR", //ES
                                         "PAIR", //FR
                                         "PARI", //IT
                                         "PAR" //PT
            };
            _ID = 279;
            _Name = "EVEN";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            double[] values = Functions.ObjectToDouble(Values);
            int i1 = Math.Sign(values[0]);
            double d1 = Math.Abs(values[0]);
            // For a positive input, 2.5 becomes 3 here and then 4 below. 3 also becomes 4, and 4
            // stays 4.
            double d2 = Convert.ToDouble(new FunctionCEILING(locationId).Calculate(d1, Convert.ToDouble(i1)));
            if ((d2 % 2) != 0)
                d2++;
            if (i1 < 0)
                d2 = 0 - d2;

            return d2;
        }
    }
}
