/*
 * Returns the calendar year of a date serial by adding the serial, one day less from 59 on, to
 * 1899-12-31.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionYEAR: Function
	{
		public FunctionYEAR(int locationId)
		{
			string [] localName = new string[7] {"YEAR", "ÅR", "JAHR", "AÑO", "ANNEE", "ANNO", "ANO"};

			_ID = 69;
			_Name = "YEAR";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 1;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			double [] args = Functions.ObjectToDouble(Values);
			DateTime dt = new DateTime(1899, 12, 31, 0,0,0);
		
			// will work wrongly with this date
			if (args[0] >= 59) args[0]--;
			// Serial 366 becomes 365, which is 1900-12-31 and so year 1900; 367 gives 1901.
			dt = dt.AddDays(args[0]);
			
			return dt.Year;
		}
	}
}
