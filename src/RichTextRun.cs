using System;

namespace Docs.Excel
{
	/// <summary>
	/// A run of rich text: a piece of the text and the font it is shown in.
	/// </summary>
	public class RichTextRun
	{
		internal string _RichString;
		internal ExcelCellFont _UsingFont;
		/// <summary>
		/// Index of the font in the font table of the file the run is read from or written to.
		/// </summary>
		internal int IndFont;

		internal RichTextRun(string text, ExcelCellFont font, int indFont)
		{
			_RichString = text;
			_UsingFont = font;
			IndFont = indFont;
		}

		/// <summary>
		/// Gets the text of the run.
		/// </summary>
		public string Text
		{
			get { return _RichString; }
		}

		/// <summary>
		/// Gets the font of the run.
		/// </summary>
		public ExcelCellFont Font
		{
			get { return _UsingFont; }
		}
	}
}
