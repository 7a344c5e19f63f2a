/*
 * Decides from a name alone whether it matches, returning true or false.
 */
namespace Docs.Excel
{
	internal interface IScanFilter
	{
		bool IsMatch(string name);
	}
}
