/*
 * Maps file names and directory names to new names through two separate methods.
 */
namespace Docs.Excel
{
	internal interface INameTransform
	{
		string TransformFile(string name);
		string TransformDirectory(string name);
	}
}
