/*
 * Returns the tangent of its single argument converted to double; Math.Tan reads it as radians, so
 * 0 gives 0.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionTAN: Function
	{

		public FunctionTAN(int locationId)
		{
			string [] localName = new string[7] {"TAN", "TAN", "TAN", "TAN", "TAN", "TAN", "TAN"};

			_ID = 17;
			_Name = "TAN";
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
			return Math.Tan(args[0]);
		}
	}
}
