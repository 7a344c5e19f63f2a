using System;
using System.Text;

namespace Docs.Html
{
	/// <summary>
	/// Encodes text for HTML output.
	/// </summary>
	public static class HtmlEncoder
	{
		/// <summary>
		/// Escapes the characters that end or break an attribute value: &amp;, &lt;, &gt; and the double quote.
		/// </summary>
		public static string EncodeValue(string value)
		{
			if (value == null)
				return string.Empty;
			StringBuilder result = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					case '&': result.Append("&amp;"); break;
					case '<': result.Append("&lt;"); break;
					case '>': result.Append("&gt;"); break;
					case '"': result.Append("&quot;"); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}
	}
}
