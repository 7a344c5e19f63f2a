/*
 * Counts how many of up to 30 values pass Functions.IsDouble and returns that count as a double.
 */
namespace Docs.Excel
{
    class FunctionCOUNT : Function
    {
        public FunctionCOUNT(int locationId)
        {
            string[] localName = { "COUNT", //EN
                                         "ANTALL", //NO
                                         "ANZAHL", //DE
                                         "CONTAR", //ES
                                         "COMPTE", //FR
                                         "CONTA.NUMERI", //IT
                                         "CONTAR" //PT
            };
            _ID = 0;
            _Name = "COUNT";
            LocalName = localName[locationId];
            // A minimum of zero arguments allows an empty call, whose loop never runs, so the
            // result is 0.
            _MinPar = 0;
            _MaxPar = 30;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            for (byte i = 0; i < _MaxPar; i++)
                _ParamClass[i] = 'R';
        }

        override public object Calculate(object[] values)
        {
            double result = 0;
            for (int i = 0; i < values.Length; i++)
            {
                // Values that fail the check are skipped rather than rejected, so the result
                // counts only the passing ones.
                if (Functions.IsDouble(values[i]) == true)
                    result++;
            }

            return result;
        }
    }
}
