/*
 * Returns the boolean false from a function that takes no arguments.
 */
namespace Docs.Excel
{
    class FunctionFALSE : Function
    {
        public FunctionFALSE(int locationId)
        {
            string[] localName = { "FALSE", //EN
                                         "USANN", //NO
                                         "FALSCH", //DE
                                         "FALSO", //ES
                                         "FAUX", //FR
                                         "FALSO", //IT
                                         "FALSO" //PT
            };
            _ID = 35;
            _Name = "FALSE";
            LocalName = localName[locationId];
            _MinPar = 0;
            _MaxPar = 0;
            _RetClass = 'V';

            // _MaxPar is 0, so the parameter class array is empty and has no slots to fill.
            _ParamClass = new char[_MaxPar];

        }
        public override object Calculate(object[] Values)
        {
            // Returns a bool, not a number, whatever the Values array holds.
            return false;
        }
    }
}
