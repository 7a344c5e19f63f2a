namespace Docs.Excel
{
	/// <summary>
	/// Boolean attributes of the XML parts (ST_Boolean) are written "1"/"0" or "true"/"false";
	/// the readers compare with "1" and "0".
	/// </summary>
	internal class XmlBoolean
	{
		/// <summary>
		/// Gives "1" for "true" and "0" for "false"; any other value comes back as it is.
		/// </summary>
		internal static string ToBit(string Value)
		{
			return Value == "true" ? "1" : Value == "false" ? "0" : Value;
		}
	}
}
