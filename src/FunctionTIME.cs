/*
 * Turns an hour, minute and second into a fraction of a day rounded to eight decimals; the object
 * overload reorders its arguments for the numeric overload, which FunctionTIMEVALUE also calls.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionTIME: Function
	{
		public FunctionTIME(int locationId)
		{
			string [] localName = new string[7] {"TIME", "TID", "ZEIT", "NSHORA", "TEMPS", "ORARIO", "TEMPO" };

			_ID = 66;
			_Name = "TIME";
			LocalName = localName[locationId];
			_MinPar = 3;
			_MaxPar = 3;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar]; 

			for (int i = 0 ; i < _MaxPar ; i++) _ParamClass[i] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			double[] args = Functions.ObjectToDouble(Values);
			return Calculate(args[2],args[1],args[0]); 
		}

		public object Calculate(double Hour, double Min, double Sec)	
		{
			// Hour 25 wraps to 1.
			if (Hour >23)
				Hour = Hour % 24;
			if (Hour < 0)
				throw new Exception("Incorrect hour value.");
			
			double ret;
			double value = Hour * 3600;
			value = value + Min * 60;
			value = value + Sec;
			// Example: 6:00:00 is 21600 seconds, giving 0.25.
			ret = value * 0.0000115740740740741;
			ret = ret * 1e8;
			ret = Math.Round(ret);
			ret = ret * 1e-8;
			return ret; 
		}
	}
}
