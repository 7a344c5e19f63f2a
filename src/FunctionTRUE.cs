/*
 * Represents the TRUE function, which takes no parameters and always returns the boolean true.
 */
namespace Docs.Excel
{
	internal class FunctionTRUE: Function
	{

		public FunctionTRUE(int locationId)
		{

			string [] localName = new string[7] {"TRUE", "SANN", "WAHR", "VERDADERO", "VRAI", "VERO", "VERDADEIRO"};

			_ID = 34;
			_Name = "TRUE";
			LocalName = localName[locationId];
			_MinPar = 0;
			_MaxPar = 0;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];
		}

		public override object Calculate(object [] Values)
		{
			// Values is ignored.
			return true;
		}
	}
}
