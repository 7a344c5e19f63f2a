/*
 * Adds the squares of its arguments: the constructor allows 1 to 30 parameters with a local name
 * chosen by locationId, and Calculate converts the values to doubles before summing.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionSUMSQ: Function
	{
		public FunctionSUMSQ(int locationId)
		{
			string [] localName = new string[7] {"SUMSQ", "SUMMERKVADRAT", "QUADRATESUMME", "SUMA.CUADRADOS", "SOMME.CARRES", "SOMMA.Q", "SOMARQUAD" };

			_ID = 321;
			_Name = "SUMSQ";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 30;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar]; 
			
			for (int i = 0 ; i < _MaxPar;i++) _ParamClass[i] = 'R';
		}

		public override object Calculate(object [] Values)
		{
			double [] dblValues = Functions.ObjectToDouble(Values);
			double ret = 0;
			foreach (double d in dblValues)
				ret += Math.Pow(d, 2);
			return ret;
		}

	}
}
