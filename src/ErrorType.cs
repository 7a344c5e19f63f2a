/*
 * Translates in both directions between one-byte result codes and the text of boolean and error
 * values.
 */
using System.Diagnostics;

namespace Docs.Excel
{
	internal struct ErrorType
	{
		public static string GetTypeError(byte Error, byte FlagErrBool)
		{
			// A zero flag means Error holds a boolean: only 1 gives "true", and any other byte
			// gives "false".
			if(FlagErrBool == 0)
			{
				if(Error == 1)
					return "true";
				else
					return "false";
			}
			else
			{
				switch(Error)
				{
					case 0:		return "#NULL!";
					case 7:		return "#DIV/0!";
					case 15:	return "#VALUE!";
					case 23:	return "#REF!";
					case 29:	return "#NAME?";
					case 36:	return "#NUM!";
					case 42:	return "#N/A";
					default:	Debug.Assert(false); return "";
				}
			}
		}

		/// <summary>
		/// This is the inverse of the error branch above: "#REF!" gives 0x17, which is 23, and text
		/// not in the table returns 0xFF.
		/// </summary>
		public static byte GetIdOfError(string Value)
		{
			switch(Value)
			{
				case "#NULL!"	: return 0x00;
				case "#DIV/0!"	: return 0x07;
				case "#VALUE!"	: return 0x0F;
				case "#REF!"	: return 0x17;
				case "#NAME?"	: return 0x1D;
				case "#NUM!"	: return 0x24;
				case "#N/A"		: return 0x2A;
				default			: return 0xFF;
			}
		}
	}
}
