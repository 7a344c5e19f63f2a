using Docs.Excel;
using Docs.Excel.Converting;
using Docs.Html;

namespace Docs.Excel
{
	///<summary>

	///description of DeflateStrategy

	///</summary>

	internal enum DeflateStrategy
	{
		Default = 0,
		Filtered = 1,
		HuffmanOnly = 2,
	}
}
