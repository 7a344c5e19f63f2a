using System;
using System.Text;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// Text of a cell made of runs, each with its own font. A text of one run without a font of
	/// its own is a plain string.
	/// </summary>
	public class RichTextString
	{
		internal List<RichTextRun> RichString;

		internal RichTextString(BasicExcelCell ParentCell)
		{
			this.RichString = new List<RichTextRun>();
		}

		internal RichTextString(string text, BasicExcelCell ParentCell) : this(ParentCell)
		{
			RichString.Add(new RichTextRun(text, null, 0));
		}

		internal RichTextString(List<RichTextRun> runs, BasicExcelCell ParentCell) : this(ParentCell)
		{
			foreach (RichTextRun run in runs)
				RichString.Add(new RichTextRun(run._Text, run._Font, run.IndFont));
		}

		/// <summary>
		/// Gets the count of runs.
		/// </summary>
		public int Count
		{
			get { return RichString.Count; }
		}

		/// <summary>
		/// Gets the run at the given position.
		/// </summary>
		public RichTextRun this[int Index]
		{
			get { return RichString[Index]; }
		}

		/// <summary>
		/// True when the text has runs with fonts of their own.
		/// </summary>
		internal bool IsRichString
		{
			get
			{
				foreach (RichTextRun run in RichString)
					if (run._Font != null)
						return true;
				return false;
			}
		}

		internal void Clear()
		{
			RichString.Clear();
		}

		/// <summary>
		/// Returns the whole text.
		/// </summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			foreach (RichTextRun run in RichString)
				text.Append(run._Text);
			return text.ToString();
		}
	}
}
