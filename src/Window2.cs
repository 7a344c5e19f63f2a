/*
 * Holds a worksheet's window view settings. One constructor reads them from a record, and the
 * other binds a worksheet so that WriteTo can build the record from its view options. WriteTo
 * reads only parentWorksheet, so it needs the worksheet constructor.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	internal class Window2
	{
		internal ExcelWorksheet parentWorksheet;

		internal int zoom;
		internal int option;
		internal int rowIndex;
		internal int columnIndex;

		public Window2(GenericBiff Biff)
		{
			try
			{
				Stream StreamData = new MemoryStream(Biff.Data);
				BinaryReader BinReader = new BinaryReader(StreamData);

				option		= BinReader.ReadInt16();
				rowIndex	= BinReader.ReadInt16();
				columnIndex= BinReader.ReadInt16();

				BinReader.ReadBytes(6);

				zoom		= BinReader.ReadInt16();
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Label record.", e);
			}
		}

		public Window2(ExcelWorksheet	worksheet)
		{
            parentWorksheet = worksheet;
		}

		public void WriteTo(WorkbookWriter writer)
		{
			// Flags are ORed onto a fixed base. For example, grid lines shown on the active sheet
			// give 0x00B0 | 0x0002 | 0x0200 | 0x0400 = 0x06B2.
			option = 0x00B0;

			if(parentWorksheet._ViewOptions.showGridLines == 1)
				option |= 0x0002;
			
			if(parentWorksheet._ViewOptions.showHeadings == 1)
				option |= 0x0004; 

			if(parentWorksheet._ViewOptions.panes.isFrozen)
			{
				option |= 0x0008;
				option |= 0x0100;
			}

			if(parentWorksheet.WorksheetNumber == parentWorksheet.ParentWbook.Options.ActiveWorksheet)
			{
				option |= 0x0200;
				option |= 0x0400;
			}
			
			if(parentWorksheet._ViewOptions.rightToLeft == 1)
				option |= 0x0040;
            
			// The two header values go out through NotCryptedWrite and the body through Write.
			writer.NotCryptedWrite((Int16)574);
			writer.NotCryptedWrite((Int16)18);

			writer.Write((Int16)option);
			writer.Write(0);
			writer.Write((Int16)64);
			writer.Write(0);
			writer.Write((Int16)parentWorksheet._ViewOptions.zoom);
			writer.Write(0);
		}
	}
}
