using System;

namespace Docs.Excel
{
	/// <summary>
	/// Palette keys of the system colours that BIFF8 uses for default cell formatting.
	/// </summary>
	internal static class ExcelColor
	{
		/// <summary>
		/// Automatic border and pattern colour (0x40).
		/// </summary>
		internal const Int16 Automatic = 0x40;
		/// <summary>
		/// Window text colour, the default pattern and border colour (0x40).
		/// </summary>
		internal const Int16 WindowText = 0x40;
		/// <summary>
		/// Window background colour, the default cell background (0x41).
		/// </summary>
		internal const Int16 WindowBackground = 0x41;
		/// <summary>
		/// Automatic font colour (0x7FFF).
		/// </summary>
		internal const Int16 AutomaticFontColor = 0x7FFF;
	}
}
