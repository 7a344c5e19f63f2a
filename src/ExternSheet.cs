/*
 * Holds the REF structures of an EXTERNSHEET record, either parsed from a read record or taken
 * from a list, and writes them back as record 0x0017.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// The EXTERNSHEET record: the list of references to sheets that 3D references point at.
	/// </summary>
	internal class ExternSheet
	{
		private RefStructures[] refStructures;

		public ExternSheet(GenericBiff Biff)
		{
			try
			{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());
				// The body starts with a 16-bit count of the structures that follow; any read
				// failure is rethrown as ExcelDataFormatException.
				int count = reader.ReadUInt16();
				refStructures = new RefStructures[count];
				for (int i = 0; i < count; i++)
					refStructures[i] = new RefStructures(reader);
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of ExternSheet record.", e);
			}
		}

		public ExternSheet(List<RefStructures> RefStructuresList)
		{
			refStructures = RefStructuresList.ToArray();
		}

		public RefStructures[] GetREFStructures
		{
			get { return refStructures; }
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x0017);
			// The length covers the 2-byte count plus STRUCT_SIZE bytes for each structure.
			writer.NotCryptedWrite((short)(2 + RefStructures.STRUCT_SIZE * refStructures.Length));
			writer.Write((short)refStructures.Length);
			foreach (RefStructures refStructure in refStructures)
			{
				writer.Write(refStructure.IndSupBookRec);
				writer.Write(refStructure.IndFirstSheet);
				writer.Write(refStructure.IndLastSheet);
			}
		}
	}
}
