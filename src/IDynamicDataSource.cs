/*
 * Declares two ways to supply content as a Stream: one chosen per ZipEntry and name, and one with
 * no arguments.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;


using DateTime = System.DateTime;



namespace Docs.Excel
{
	public interface IDynamicDataSource
	{
		Stream GetSource(ZipEntry entry, string name);
	}
	public interface IStaticDataSource
	{
		Stream GetSource();
	}
}
