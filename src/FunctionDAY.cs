using System;

namespace Docs.Excel
{
    class FunctionDAY : Function
    {
        public FunctionDAY(int locationId)
        {
            string[] localName = { "DAY", //EN
                                         "DAG", //NO
                                         "TAG", //DE
                                         "DIA", //ES
                                         "JOUR", //FR
                                         "GIORNO", //IT
                                         "DIA" //PT
            };
            _ID = 67;
            _Name = "DAY";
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
            // Serial 1 is 1900-01-01, one day after this base.
            DateTime date = new DateTime(1899, 12, 31, 0, 0, 0);
            // Serials from 60 up move back one day to offset the 29 February 1900 counted in the
            // numbering. For example, 61 becomes 60, which lands on 1900-03-01.
            if (values[0] >= 60)
                values[0] -= 1;
            date = date.AddDays(values[0]);
            return date.Day;
        }
    }
}
