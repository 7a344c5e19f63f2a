/*
 * Creates ZipEntry objects for files and directories from names, and exposes a settable
 * INameTransform.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace Docs.Excel
{
	internal interface IEntryFactory
	{
		ZipEntry MakeFileEntry(string fileName);
		ZipEntry MakeDirectoryEntry(string directoryName);
		INameTransform NameTransform { get; set;}
	}
}
