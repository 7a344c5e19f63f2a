/*
 * Computes (v3 − v2) · (v1 − v0 + 1) · 2 / (v1 · (v1 + 1)) from exactly four arguments after
 * Calculate converts them to doubles.
 */
namespace Docs.Excel
{
	internal class FunctionSYD : Function
	{
		public FunctionSYD(int locationId)
		{
			string[] localName = new string[7] { "SYD", "ÅRSAVS", "DIA", "SYD", "SYD", "AMMORT.ANNUO", "AMORTD" };
			_ID = 143;
			_Name = "SYD";
			LocalName = localName[locationId];
			_MinPar = 4;
			_MaxPar = 4;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];
			for (int iCnt = 0; iCnt < _MaxPar; iCnt++)
				_ParamClass[iCnt] = 'V';
		}

		public override object Calculate(object[] Values)
		{
			double[] dblValues = Functions.ObjectToDouble(Values);
			// With values 1, 5, 100, 1000 the numerator is 900 · 5 · 2 = 9000 and the divisor 5 ·
			// 6 = 30, giving 300.
			double dblSyd = (dblValues[3] - dblValues[2]) * (dblValues[1] - dblValues[0] + 1) * 2;
			double dblDivisor = dblValues[1] * (dblValues[1] + 1);
			double dblRet = dblSyd / dblDivisor;

			return dblRet;
		}
	}
}
