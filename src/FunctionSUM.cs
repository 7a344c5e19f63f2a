/*
 * Sums its arguments: the constructor sets one of seven local names by locationId and allows 0 to
 * 30 parameters, and Calculate converts the values to doubles and adds them.
 */
namespace Docs.Excel
{
	internal class FunctionSUM: Function
	{
		public FunctionSUM(int locationId)
		{
			string [] localName = new string[7] {"SUM", "SUMMER", "SUMME", "SUMA", "SOMME", "SOMMA", "SOMA"};

			_ID = 4;
			_Name = "SUM";
			LocalName = localName[locationId];
			_MinPar = 0;
			_MaxPar = 30;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			for (byte i = 0; i < _MaxPar; i++) _ParamClass[i] = 'R';
		}

		public override object Calculate(object [] Values)
		{
			double [] dblValues = Functions.ObjectToDouble(Values);
			// With no arguments the result stays 0.
			double ret = 0;
			for (int i = 0; i < dblValues.Length; i++) ret += dblValues[i];
			return ret;
		}


	}
}
