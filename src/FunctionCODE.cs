/*
 * Returns, as a double, the byte that the first character of the value's text encodes to under
 * Encoding.Default.
 */
using System;
using System.Text;

namespace Docs.Excel
{
    class FunctionCODE : Function
    {
        public FunctionCODE(int locationId)
        {
            string[] localName = { "CODE", //EN
                                         "KODE", //NO
                                         "CODE", //DE
                                         "CODIGO", //ES
                                         "CODE", //FR
                                         "CODICE", //IT
                                         "CÓDIGO"  //PT
            };

            _ID = 121;
            _Name = "CODE";
            LocalName = localName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';

            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }
        override public object Calculate(object[] Values)
        {
            double result;
            // Numbers and other values are turned into text first, and only the leading character
            // of that text is used.
            string s = Convert.ToString(Values[0]);
            char[] chars = s.ToCharArray();
            byte[] bytes = new byte[1];
            int charsUsed;
            int bytesUsed;
            bool completed;
            System.Text.Encoding enc = System.Text.Encoding.Default;
            System.Text.Encoder encoder = enc.GetEncoder();
            // Encodes exactly one character into a one-byte buffer with flush set; an empty text
            // throws, because one character is requested from an empty array.
            encoder.Convert(chars, 0, 1, bytes, 0, 1, true, out charsUsed, out bytesUsed, out completed);

            // For "A" under an ASCII-compatible encoding this gives 65.
            result = Convert.ToDouble(bytes[0]);
            return result;
        }
    }
}
