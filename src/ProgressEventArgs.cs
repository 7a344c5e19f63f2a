using System;

namespace Docs.Excel
{
	/// <summary>
	/// Holds the event argument information.
	/// </summary>
	public class ProgressEventArgs
	{
		private float percent;
		/// <summary>
		/// Initializes the ProgressEventArgs.
		/// </summary>
		/// <param name="percent">Progress percent of the job done.</param>
		public ProgressEventArgs(float percent)
		{
			// The value is stored as given; nothing clamps it to 0 to 100.
			this.percent = percent;
		}
		/// <summary>
		/// Returns the percent of the given task which is used to update the progress bar.
		/// </summary>
		public float Percent
		{
			get{return this.percent;}
		}
	}
}
