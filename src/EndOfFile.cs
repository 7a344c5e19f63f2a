/*
 * Writes an end-of-file record: its sid and zero length, no body.
 */
namespace Docs.Excel
{
	class EndOfFile
	{
		public EndOfFile()
		{
		}
		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x000A); //sid
			writer.NotCryptedWrite((short)0x0000); //Length
		}
	}
}
