/*
 * Formats a number as text: Calculate takes the number from Values[1] and the format string from
 * Values[0], then applies Double.ToString with that format.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionTEXT: Function
	{
		public FunctionTEXT(int locationId)
		{
			string [] localName = new string[7] {"TEXT", "TEKST", "TEXT", "TEXTO", "TEXTE", "TESTO", "TEXTO"};

			_ID = 48;
			_Name = "TEXT";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 30;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
			_ParamClass[1] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			// Non-numeric values are rejected before conversion; in the current culture, format
			// "0.00" turns 3.14159 into "3.14".
			if(!Functions.IsDouble(Values[1])) throw new Exception("Incorrect value.");

			string ret;
			string valueFormat = System.Convert.ToString(Values[0]);

			ret = System.Convert.ToDouble(Values[1]).ToString(valueFormat); 

			return ret;
		}
	}
}
