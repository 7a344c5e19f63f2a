/*
 * Converts time text into a fraction of a day: the text is parsed as a DateTime, and only its
 * hour, minute and second go to FunctionTIME.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
	internal class FunctionTIMEVALUE : Function
	{
		private int locationId;

		public FunctionTIMEVALUE(int locationId)
		{
			this.locationId = locationId;
			string[] localName = new string[7] { "TIMEVALUE", "TIDSVERDI", "ZEITWERT", "VALHORA", "TEMPSVAL", "ORARIO.VALORE", "VALOR.TEMPO" };

			_ID = 141;
			_Name = "TIMEVALUE";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 1;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
		}

		public override object Calculate(object[] Values)
		{
			string s = Convert.ToString(Values[0], CultureInfo.CurrentCulture);
			// DateTime.Parse uses the current culture and throws FormatException on unparseable
			// text.
			DateTime dt = DateTime.Parse(s);
			return new FunctionTIME(locationId).Calculate(Convert.ToDouble(dt.Hour), Convert.ToDouble(dt.Minute), Convert.ToDouble(dt.Second));
		}
	}
}
