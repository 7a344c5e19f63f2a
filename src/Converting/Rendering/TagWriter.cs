using System.Text;
using Docs.Html;

namespace Docs.Excel.Converting.Rendering
{
	/// <summary>
	/// Writes HTML tags, their attributes and text into a string.
	/// </summary>
	internal class TagWriter
	{
		private StringBuilder html;

		/// <summary>
		/// Initializes an empty writer.
		/// </summary>
		internal TagWriter()
		{
			html = new StringBuilder();
		}

		/// <summary>
		/// Writes a start tag; each attribute value is encoded by HtmlAttribute.HTML.
		/// </summary>
		/// <param name="name">Tag name.</param>
		/// <param name="attributes">Attributes of the tag, or null for none.</param>
		internal void Open(string name, HtmlAttributeCollection attributes)
		{
			html.Append('<').Append(name);
			if (attributes != null)
				foreach (HtmlAttribute attribute in attributes)
					html.Append(' ').Append(attribute.HTML);
			html.Append('>');
		}

		/// <summary>
		/// Writes an end tag.
		/// </summary>
		/// <param name="name">Tag name.</param>
		internal void Close(string name)
		{
			html.Append("</").Append(name).Append('>');
		}

		/// <summary>
		/// Writes text with &amp;, &lt;, &gt; and the double quote encoded.
		/// </summary>
		/// <param name="text">Text of an element.</param>
		internal void Text(string text)
		{
			html.Append(HtmlEncoder.EncodeValue(text));
		}

		/// <summary>
		/// Writes text as it is, such as the rules of a style block.
		/// </summary>
		/// <param name="text">Text already in HTML.</param>
		internal void Raw(string text)
		{
			html.Append(text);
		}

		/// <summary>
		/// Returns the HTML written so far.
		/// </summary>
		public override string ToString()
		{
			return html.ToString();
		}
	}
}
