/*
 * Trims whitespace at both ends, then collapses each run of spaces inside the text to one space.
 */
using System;

namespace Docs.Excel
{
	internal class FunctionTRIM: Function
	{
		public FunctionTRIM(int locationId)
		{
			string [] localName = new string[7] {"TRIM", "TRIMME", "GLÄTTEN", "ESPACIOS", "SUPPRESPACE", "ANNULLA.SPAZI", "COMPACTAR"};

			_ID = 118;
			_Name = "TRIM";
			LocalName = localName[locationId];
			_MinPar = 1;
			_MaxPar = 1;
			_RetClass = 'V';
			_ParamClass = new char[_MaxPar]; 

			_ParamClass[0] = 'V';
		}

		public override object Calculate(object [] Values)
		{
			string ret = Convert.ToString(Values[0]);
			ret = ret.Trim();
			int spaceNum;

			// At a space at i, j finds the next non-space and j − i − 1 spaces are removed: in "a
			// b", i = 1 and j = 4 remove 2, leaving "a b".
			for( int i=0; i <ret.Length; i++ )
			{  
				if ( ret.Substring(i, 1) == " " )
				{
					for ( int j = i+1; j < ret.Length; j ++ )
					{
						if ( ret.Substring(j, 1) != " " )
						{
							spaceNum = j - i - 1;
							if ( spaceNum > 0 )
							{
								ret = ret.Remove( i, spaceNum );
							}
							break;
						}

					}
				}
			}
			return ret;
		}
	}
}
