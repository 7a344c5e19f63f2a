using System;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// The DIFAT sector chain: numbers of the FAT sectors beyond the 109 listed in the header.
	/// </summary>
	internal class DifTable
	{
		private const int DifRecordsInSector = 127;	// the last 4 bytes of a DIFAT sector point to the next one

		private List<int> difTable = new List<int>();

		public DifTable(CompoundFile compoundFile)
		{
			XlsHeader xlsHead = compoundFile.Header;
			int count = xlsHead.numSectFat - 109;
			int sector = xlsHead.sectDifStart;

			for (int i = 0; i < xlsHead.sectDif && sector >= 0; i++)
			{
				byte[] data = compoundFile.Sectors[sector].data;
				for (int j = 0; j < DifRecordsInSector && difTable.Count < count; j++)
				{
					difTable.Add(BitConverter.ToInt32(data, 4 * j));
				}
				sector = BitConverter.ToInt32(data, 4 * DifRecordsInSector);
			}
		}

		public int this[int index]
		{
			get
			{
				return difTable[index];
			}
		}

		public int Count
		{
			get
			{
				return difTable.Count;
			}
		}
	}
}
