namespace Docs.Excel
{
	internal interface IEntryFactory
	{
		Docs.Excel.ZipEntry MakeFileEntry(string fileName);
		Docs.Excel.ZipEntry MakeDirectoryEntry(string directoryName);
		INameTransform NameTransform { get; set;}
	}
}
