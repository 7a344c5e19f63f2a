/*
 * Formats a number as text with a fixed count of decimals. It takes the decimal count and an
 * optional plain-format flag from the leading indexes, checks that the last index holds a number,
 * rounds it through FunctionROUND and writes it in the current culture.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    class FunctionFIXED : Function
    {
        private int locationId;
        public FunctionFIXED(int locationId)
        {
            this.locationId = locationId;
            string[] localName = { "FIXED", //EN
                                         "FASTSATT", //NO
                                         "FEST", //DE
                                         "DECIMAL", //ES
                                         "CTXT", //FR
                                         "FISSO", //IT
                                         "FIXO" //PT
            };
            _ID = 14;
            _Name = "FIXED";
            LocalName = localName[locationId];
            _MinPar = 2;
            _MaxPar = 2;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
            _ParamClass[1] = 'V';
        }

        override public object Calculate(object[] Values)
        {
            int nrOfValues = Values.Length;
            double val;
            int decimals = 2;
            bool noCulture = false;
            string result = "";
            // en-US serves only as the format provider for reading the inputs; the output text
            // uses the current culture.
            CultureInfo ciEng = new CultureInfo("en-US", false);

            // With two or more values, the decimal count is read from the second-to-last index
            // when index 1 passes Functions.IsDouble, and is 1 otherwise; with one value it stays
            // 2.
            if (nrOfValues > 1)
                if (Functions.IsDouble(Values[1]) == true)
                    decimals = Convert.ToInt32(Values[nrOfValues - 2], ciEng);
                else
                    decimals = 1;

            // A third value at index 0 switches to plain ToString output when it converts to true.
            if (Values.Length == 3)
                noCulture = Convert.ToBoolean(Values[0]);

            // The number to format is at the last index, and a value there that is not a number
            // throws.
            if (Functions.IsDouble(Values[nrOfValues - 1]) == false)
                throw new Exception("Incorrect value.");

            val = Convert.ToDouble(Values[nrOfValues - 1], ciEng);
            // For 1234.567 with 2 decimals, en-US writes "1,234.57"; a negative decimal count is
            // clamped to zero in the pattern.
            val = Convert.ToDouble(new FunctionROUND(locationId).Calculate(val, Convert.ToDouble(decimals)), ciEng);
            // The number pattern shows the given count of decimals, at least one integer digit and
            // the current culture's group and decimal separators.
            if (noCulture == false)
                result = val.ToString("N" + Math.Max(decimals, 0));
            else
                result = val.ToString();
            return result;
        }
    }
}
