/*
 * Parses a record with id 0x005D into six private fields. Five little-endian 16-bit values are
 * read in sequence from the record's data stream, followed by 12 trailing bytes.
 */
namespace Docs.Excel
{
	internal class DescribesGraphicObject
	{
		private short Id;
		private short Length;
		private short ObjType;
		private short ObjIdNum;
		private short OptionFlags;
		private byte[] NotUsed;

		public DescribesGraphicObject(GenericBiff Biff)
		{
			// A record with any other id is rejected before any byte is read.
			if (Biff.Id != 0x005D) throw new System.Exception("Class: DescribesGraphicObject. Method: Constructor. Error: Invalid DescribesGraphicObject record");

			System.IO.BinaryReader BinReader = new System.IO.BinaryReader(Biff.GetDataStream());

			Id				= BinReader.ReadInt16();
			Length			= BinReader.ReadInt16();
			ObjType			= BinReader.ReadInt16();
			ObjIdNum		= BinReader.ReadInt16();
			OptionFlags		= BinReader.ReadInt16();

			NotUsed = BinReader.ReadBytes(12);
		}
	}
}
