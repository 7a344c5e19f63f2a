using System;
using System.IO;

namespace Docs.Excel
{
	class Supbook
	{
		/// <summary>
		/// Value of OwnWorkbook that marks the reference as the workbook's own sheets.
		/// </summary>
		public const short OWN_WORKBOOK = 0x0401;
		public short NumberOfSheets;
		public short OwnWorkbook;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// Read data from BIFF and fill properties of the instance.
		/// </remarks>
		public Supbook(GenericBiff Biff)
		{
			try	
			{
				Stream stream = new MemoryStream(Biff.Data);
				BinaryReader reader = new BinaryReader(stream);
				
				NumberOfSheets = reader.ReadInt16();
				OwnWorkbook =	 reader.ReadInt16();
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Supbook record.", e);
			}
		}

		/// <summary>
		/// The count is cast to short, so more than 32767 sheets would wrap.
		/// </summary>
		public Supbook(int NumOfWsheet)
		{
			NumberOfSheets = (short)NumOfWsheet;
			OwnWorkbook = OWN_WORKBOOK;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x01AE); //sid
			// Payload is 4 bytes: sheet count and the marker.
			writer.NotCryptedWrite((short)0x0004); //Length
			writer.Write(NumberOfSheets);
			writer.Write(OwnWorkbook);
		}
	}
}
