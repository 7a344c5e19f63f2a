/*
 * Computes the arithmetic mean over up to 30 arguments by converting the values to doubles,
 * summing them and dividing by their count.
 */
namespace Docs.Excel
{
    class FunctionAVERAGE : Function
    {
        public FunctionAVERAGE(int locationId)
        {
            string[] localName = { "AVERAGE", //EN
                                         "GJENNOMSNITT", //NO
                                         "MITTELWERT", //DE
                                         "PROMEDIO", //ES
                                         "MOYENNE", //FR
                                         "MEDIA", //IT
                                         "MÉDIA" //PT
            };
            _ID = 5;
            _Name = "AVERAGE";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';

            // Every slot uses class 'R'.
            _ParamClass = new char[_MaxPar];
            for (byte i = 0; i < _MaxPar; i++)
                _ParamClass[i] = 'R';
        }

        override public object Calculate(object[] values)
        {
            double[] parameters = Functions.ObjectToDouble(values);
            double result = 0;
            for (int i = 0; i < parameters.Length; i++)
            {
                result += parameters[i];
            }
            // Divides by the count of converted values, so 2, 4 and 9 give 15 / 3 = 5; with no
            // values the 0 / 0 division yields NaN instead of throwing.
            result /= parameters.Length;

            return result;
        }
    }
}
