/*
 * Writes a record with a two-byte length and one fixed 16-bit code page value.
 */
namespace Docs.Excel
{
	class CodePage
	{
		short IDCodePage;
		public CodePage()
		{
			IDCodePage = 0x04B0;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x0042); //sid
			writer.NotCryptedWrite((short)2); //count
			writer.Write(IDCodePage);
		}
	}
}
