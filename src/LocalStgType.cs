namespace Docs.Excel
{
	/// <summary>
	/// Object type of a compound file directory entry.
	/// </summary>
	internal enum LocalStgType : byte
	{
		STGTY_INVALID = 0,	// unused entry
		STGTY_STORAGE = 1,
		STGTY_STREAM = 2,
		STGTY_ROOT = 5,
	}
}
