/*
 * Returns whatever FunctionDATE.Calculate yields for today's local date; the function takes no
 * parameters.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionTODAY : Function
	{
		private int locationId;

		public FunctionTODAY(int locationId)
		{
			string[] localName = new string[7] { "TODAY", "IDAG", "HEUTE", "HOY", "AUJOURDHUI", "OGGI", "HOJE" };

			_ID = 221;
			_Name = "TODAY";
			LocalName = localName[locationId];
			_MinPar = 0;
			_MaxPar = 0;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];
		}

		public override object Calculate(object[] Values)
		{
			DateTime dt = DateTime.Now;

			// Day, month and year are passed in that order, and the time of day is dropped.
			return new FunctionDATE(locationId).Calculate(dt.Day, dt.Month, dt.Year);
		}
	}
}
