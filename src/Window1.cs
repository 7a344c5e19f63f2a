/*
 * Keeps a record body as raw bytes, taken from a parsed record or an 18-byte default, and writes
 * it after its sid and length.
 */
namespace Docs.Excel
{
	class Window1
	{
		byte[] Data;

		public Window1(GenericBiff Biff)
		{
			Data = new byte[Biff.Length];
			Data = Biff.Data;
		}

		public Window1()
		{
			Data = new byte[] { 0xE0, 0x1, 0x2D, 0, 0x5B, 0x3B, 0xF8, 0x25, 0x38, 0, 0, 0, 0, 0, 1, 0, 0x58, 0x02 };
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x003D); //SID
			writer.NotCryptedWrite((short)Data.Length); //the length of the rest of the record
			writer.Write(Data);
		}
	}
}
