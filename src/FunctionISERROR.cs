/*
 * Reports whether a value's text is one of seven spreadsheet error codes, returning true for those
 * and false for any other text.
 */
namespace Docs.Excel
{
    class FunctionISERROR : Function
    {
        public FunctionISERROR(int locationId)
        {
            string[] localName = { "ISERROR", //EN
                                         "ERFEIL", //NO
                                         "ISERROR", //DE
                                         "ISERROR", //ES
                                         "ISERROR", //FR
                                         "ISERROR", //IT
                                         "ISERROR" //PT
            };

            _ID = 3;
            _Name = "ISERROR";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        override public object Calculate(object[] values)
        {
            // Matching uses the exact, case-sensitive text from ToString, so "#N/A" counts but
            // "#n/a" does not; a null value throws NullReferenceException before any case is
            // tried.
            switch (values[0].ToString())
            {
                case "#NULL!":
                case "#DIV/0!":
                case "#VALUE!":
                case "#REF!":
                case "#NAME?":
                case "#NUM!":
                case "#N/A":
                    return true;
                default:
                    return false;
            }
        }
    }
}
