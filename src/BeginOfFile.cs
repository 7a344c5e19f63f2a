/*
 * Holds a begin-of-file record's six fields. They are filled either by parsing a record's data
 * stream or from fixed defaults with a caller-chosen type. WriteTo writes them as a sid, a length
 * and then the fields in declaration order.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	class BeginOfFile
	{
		public short Version;
		public TypeBOF Type;
		public short BuildId;
		public short BuildYear;
		public int History;
		public int LowestBiff;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// Read data from BIFF and fill properties of the instance.
		/// </remarks>
		public BeginOfFile(GenericBiff Biff)
		{
			try	
			{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());
				
				Version =    reader.ReadInt16();
				Type =		(TypeBOF)reader.ReadInt16();
				BuildId =    reader.ReadInt16();
				BuildYear =  reader.ReadInt16();
				History =    reader.ReadInt32();
				LowestBiff = reader.ReadInt32();
			}
			catch (Exception e)
			{
				// Any read failure, such as data shorter than the 16 bytes read above, surfaces as
				// ExcelDataFormatException with the original exception kept as inner.
				throw new ExcelDataFormatException("Invalid data of BeginOfFile record.", e);
			}
		}
		public BeginOfFile(short _Type)
		{
			Version = 0x0600;
			Type = (TypeBOF)_Type;
			BuildId = 0x15EC;
			BuildYear = 0x07CD;
			History = 0x0000C0C9;
			LowestBiff = 0x0306;
		}
		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x0809); /* sid */
			// 16 = four 2-byte fields plus two 4-byte fields.
			writer.NotCryptedWrite((short)0x0010);//Length
			writer.NotCryptedWrite(Version);
			writer.NotCryptedWrite((short)Type);
			writer.NotCryptedWrite(BuildId);
			writer.NotCryptedWrite(BuildYear);
			writer.NotCryptedWrite(History);
			writer.NotCryptedWrite(LowestBiff);
		}
	}
}
