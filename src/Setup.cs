using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// The SETUP record of a worksheet: page setup, of which the orientation is kept.
	/// </summary>
	internal class Setup
	{
		private WorksheetOrientation orientation;

		public Setup(GenericBiff Biff)
		{
			try
			{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());
				reader.ReadBytes(10);
				orientation = (WorksheetOrientation)(reader.ReadInt16() & 0x0002);
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Setup record.", e);
			}
		}

		public Setup(WorksheetOrientation Orientation)
		{
			orientation = Orientation;
		}

		public WorksheetOrientation Orientation
		{
			get { return orientation; }
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x00A1);
			writer.NotCryptedWrite((short)34);
			writer.Write((short)9);				// paper size A4
			writer.Write((short)100);			// scale
			writer.Write((short)1);				// first page number
			writer.Write((short)1);				// fit to width
			writer.Write((short)1);				// fit to height
			writer.Write((short)orientation);	// options: bit 1 is portrait
			writer.Write((short)600);			// resolution
			writer.Write((short)600);			// vertical resolution
			writer.Write(0.5d);					// header margin
			writer.Write(0.5d);					// footer margin
			writer.Write((short)1);				// copies
		}
	}
}
