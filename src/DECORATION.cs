namespace Docs.Excel
{
	/// <summary>
	/// Node colour of a compound file directory entry in its storage's red-black tree.
	/// </summary>
	internal enum DECORATION : byte
	{
		RED = 0,
		BLACK = 1,
	}
}
