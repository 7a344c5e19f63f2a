using System;

namespace Docs.Excel
{
	/// <summary>
	/// Option flags of the BIFF8 ROW record.
	/// </summary>
	internal class RowOptionFlags
	{
		private const short ZeroHeightFlag = 0x0020;
		private const short FormattedFlag = 0x0080;

		private short options;

		internal RowOptionFlags(short options)
		{
			this.options = options;
		}

		/// <summary>
		/// The row is hidden (its height is zero).
		/// </summary>
		internal bool ZeroHeight
		{
			get { return (options & ZeroHeightFlag) != 0; }
			set { options = (short)(value ? options | ZeroHeightFlag : options & ~ZeroHeightFlag); }
		}

		/// <summary>
		/// The row has its own cell format; the XF index follows the flags in the record.
		/// </summary>
		internal bool Formatted
		{
			get { return (options & FormattedFlag) != 0; }
		}

		/// <summary>
		/// Returns the flags to write for a row whose format is the given XF: a row with any XF
		/// other than the default one (15) is marked as formatted.
		/// </summary>
		internal short GetOption(short indXF)
		{
			if (indXF != 15)
				return (short)(options | FormattedFlag);
			return (short)(options & ~FormattedFlag);
		}
	}
}
