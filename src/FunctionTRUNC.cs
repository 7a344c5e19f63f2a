using System;

namespace Docs.Excel
{
	internal class FunctionTRUNC: Function
	{
		public FunctionTRUNC(int locationId)
		{			
			string [] localName = new string[7] {"TRUNC", "AVKORT", "KÜRZEN", "TRUNCAR", "TRONQUE", "TRONCA", "TRUNCAR"};

			_ID = 197;
			_Name = "TRUNC";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 2;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
			_ParamClass[1] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			// Values arrive last argument first: args[0] is the digit count and args[1] the
			// number. A lone number gets a digit count of 0.
			double [] args = Functions.ObjectToDouble(Values);
			if ( args.Length == 1 ) args = new double[2] { 0, args[0] };
			int sign = Math.Sign(args[0]);

			double result = 0.0;
			double factor = 0.0;

			if ( sign > 0 )
			{
				factor = 0.1;
				args[0] = Math.Abs(args[0]);
				for ( byte i = 1; i < args[0]; i++ ) factor *= 0.1;
			}
			if ( sign==0 ) factor = 1;
			if ( sign < 0 )
			{
				factor = 10;
				args[0] = Math.Abs(args[0]);
				for ( byte i = 1; i <args[0]; i++ ) factor *= 10;
			}

			// factor is ten to the minus digit count. With 2 digits, 3.14159 becomes 314, then 3.14.
			// With -1, 1234 becomes 1230.
			double quotient = MathUtilities.snapToWhole(args[1]/factor);
			double truncated = Math.Truncate(quotient);
			
			result = truncated*factor;
			return result;
		}
	}
}
