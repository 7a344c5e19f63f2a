namespace Docs.Excel
{
	/// <summary>
	/// Keeps the date system record as raw bytes and writes them back unchanged.
	/// </summary>
	class DateMode
	{
		byte[] Data;

		public DateMode(GenericBiff Biff)
		{
			Data = new byte[Biff.Length];
			Data = Biff.Data;
		}

		public DateMode()
		{
			// Two zero bytes make up the default payload.
			Data = new byte[2];
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x0022); //SID
			writer.NotCryptedWrite((short)Data.Length); //the length of the rest of the record
			writer.Write(Data);
		}
	}
}
