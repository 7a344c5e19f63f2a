/*
 * Converts the text of its single argument to a double using the current culture's number format.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
	internal class FunctionVALUE: Function
	{
		public FunctionVALUE(int locationId)
		{
			string [] localName = new string[7] {"VALUE", "VERDI", "WERT", "VALOR", "CNUM", "VALORE", "VALOR"};

			_ID = 33;
			_Name = "VALUE";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 1;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			string str = Values[0].ToString();
			// Under a culture with comma decimals, "1,5" gives 1.5; text that is not a number
			// throws FormatException.
			return System.Convert.ToDouble(str, CultureInfo.CurrentCulture);
		}
	}
}
