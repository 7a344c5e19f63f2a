/*
 * Gives the weekday of a date serial: the serial is added to 1899-12-31, one day less from 59 on,
 * and the result is numbered by the return type.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionWEEKDAY: Function
	{
		public FunctionWEEKDAY(int locationId)
		{
			string [] localName = new string[7] { "WEEKDAY", "UKEDAG", "WOCHENTAG", "DIASEM", "JOURSEM", "GIORNO.SETTIMANA", "DIA.SEMANA"};

			_ID = 70;
			_Name = "WEEKDAY";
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
			// Turns DayOfWeek (Sunday 0) into Monday-first numbering.
			byte[] mondayFirst = new byte[] { 6, 0, 1, 2, 3, 4, 5 };

			byte returnType = 1;
			double days = 0;
			// With two values, the return type is in args[0].
			if( args.Length == 2 )
			{
				days = args[1]; 
				returnType = Convert.ToByte(args[0]);
			}
			else
				days = args[0];

			// will work wrongly with this date
			if (days >= 59) days--;

			dt = dt.AddDays(days);
			byte WDay = (byte)dt.DayOfWeek;
		
			if ( args.Length == 2 ) returnType = Convert.ToByte(args[0]);

			byte ret;
			// Serial 61 is Thursday 1900-03-01: type 1 gives 5, type 2 gives 4, type 3 gives 3;
			// other types throw.
			switch ( returnType )
			{
				case 1: return WDay += 1;
				case 2:
					ret = mondayFirst[WDay];
					return ret += 1;
				case 3:
					ret = mondayFirst[WDay];
					return ret;
				default: throw new Exception("Incorrect type.");
			}
		}
	}
}
