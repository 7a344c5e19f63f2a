/*
 * Returns its single argument converted to a string and upper-cased.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionUPPER: Function
	{
		public FunctionUPPER(int locationId)
		{
			string [] localName = new string[7] {"UPPER", "STORE", "GROSS", "MAYUSC", "MAJUSCULE", "MAIUSC", "MAIÚSCULAS"};

			_ID = 113;
			_Name = "UPPER";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 1;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar];

			_ParamClass[0] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			string str= System.Convert.ToString(Values[0]);
			// ToUpper follows the current culture's casing rules, so results can differ between
			// cultures, for example for "i" under Turkish.
			return str.ToUpper();
		}
	}
}
