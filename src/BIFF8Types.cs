using System;

namespace Docs.Excel
{
	/// <summary>
	/// Identifiers of the BIFF8 records that the workbook reads and writes.
	/// </summary>
	internal enum BIFF8Types : short
	{
		FORMULA = 0x0006,
		Index = 0x020B,
		BLANK = 0x0201,
		NUMBER = 0x0203,
		BOOLERR = 0x0205,
		STRING = 0x0207,
		ROW = 0x0208,
		HEADER = 0x0014,
		Name = 0x0018,
		ContinueRecord = 0x003C,
		PANE = 0x0041,
		DBCell = 0x00D7,
		LABEL_SST = 0x00FD,
		BoundSheet = 0x0085,
		DefinedStyle = 0x0293,
		HLINK = 0x01B8,
		HLINKTOOLTIP = 0x0800,
	}
}
