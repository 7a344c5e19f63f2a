using System;

namespace Docs.Excel
{
	/// <summary>
	/// A run of rich text: a piece of the text and the font it is shown in.
	/// </summary>
	public class RichTextRun
	{
		internal string _Text;
		internal ExcelCellFont _Font;
		/// <summary>
		/// Index of the font in the font table of the file the run is read from or written to.
		/// </summary>
		internal int IndFont;

		internal RichTextRun(string text, ExcelCellFont font, int indFont)
		{
			_Text = text;
			_Font = font;
			IndFont = indFont;
		}

		/// <summary>
		/// Gets the text of the run.
		/// </summary>
		public string Text
		{
			get { return _Text; }
		}

		/// <summary>
		/// Gets the font of the run.
		/// </summary>
		public ExcelCellFont Font
		{
			get { return _Font; }
		}
	}
}
