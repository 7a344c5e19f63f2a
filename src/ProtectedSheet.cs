using System;
using System.IO;
using System.Globalization;

namespace Docs.Excel
{
	/// <summary>
	/// Protection of a worksheet. Each option tells whether the action stays allowed while the
	/// sheet is protected; a new sheet allows editing objects and scenarios and selecting cells.
	/// </summary>
	internal class ProtectedSheet
	{
		internal bool IsProtected;
		internal bool Objects = true;
		internal bool Scenarios = true;
		internal bool FormatCells;
		internal bool FormatColumns;
		internal bool FormatRows;
		internal bool InsertColumns;
		internal bool InsertRows;
		internal bool InsertHyperlinks;
		internal bool DeleteColumns;
		internal bool DeleteRows;
		internal bool SelectLockedCells = true;
		internal bool Sort;
		internal bool AutoFilter;
		internal bool PivotTables;
		internal bool SelectUnlockedCells = true;
		internal short HashPassword;

		/// <summary>
		/// Reads the options from the sheet protection feature header record (FEATHEADR): a
		/// 16-bit flag a option, in the order of the fields above from Objects on.
		/// </summary>
		internal void SetProtection(GenericBiff Biff)
		{
			BinaryReader reader = new BinaryReader(Biff.GetDataStream());
			reader.ReadBytes(19);
			SetFlags(reader.ReadInt32());
		}

		/// <summary>
		/// Sets the 16-bit hash of the password, read from a PASSWORD record.
		/// </summary>
		internal void SetHashPassword(short hash)
		{
			HashPassword = hash;
		}

		/// <summary>
		/// Sets the 16-bit hash of the password, given as the hexadecimal text XLSX holds.
		/// </summary>
		internal void SetHashPassword(string hash)
		{
			HashPassword = (short)ushort.Parse(hash, NumberStyles.HexNumber);
		}

		/// <summary>
		/// Writes the PROTECT, SCENPROTECT, OBJPROTECT, PASSWORD and FEATHEADR records.
		/// </summary>
		internal void WriteTo(WorkbookWriter writer)
		{
			WriteShortRecord(writer, 0x0012, 1);
			WriteShortRecord(writer, 0x00DD, (short)(Scenarios ? 0 : 1));
			WriteShortRecord(writer, 0x0063, (short)(Objects ? 0 : 1));
			WriteShortRecord(writer, 0x0013, HashPassword);

			writer.NotCryptedWrite((short)0x0867);
			writer.NotCryptedWrite((short)23);
			writer.Write((short)0x0867);
			writer.Write(new byte[10]);
			writer.Write((short)0x0002);
			writer.Write((byte)1);
			writer.Write(-1);
			writer.Write(GetFlags());
		}

		private static void WriteShortRecord(WorkbookWriter writer, short id, short value)
		{
			writer.NotCryptedWrite(id);
			writer.NotCryptedWrite((short)2);
			writer.Write(value);
		}

		private bool[] Options
		{
			get
			{
				return new bool[] { Objects, Scenarios, FormatCells, FormatColumns, FormatRows, InsertColumns,
					InsertRows, InsertHyperlinks, DeleteColumns, DeleteRows, SelectLockedCells, Sort, AutoFilter,
					PivotTables, SelectUnlockedCells };
			}
		}

		private int GetFlags()
		{
			bool[] options = Options;
			int flags = 0;
			for (int i = 0; i < options.Length; i++)
				if (options[i]) flags |= 1 << i;
			return flags;
		}

		private void SetFlags(int flags)
		{
			Objects = (flags & 0x0001) != 0;
			Scenarios = (flags & 0x0002) != 0;
			FormatCells = (flags & 0x0004) != 0;
			FormatColumns = (flags & 0x0008) != 0;
			FormatRows = (flags & 0x0010) != 0;
			InsertColumns = (flags & 0x0020) != 0;
			InsertRows = (flags & 0x0040) != 0;
			InsertHyperlinks = (flags & 0x0080) != 0;
			DeleteColumns = (flags & 0x0100) != 0;
			DeleteRows = (flags & 0x0200) != 0;
			SelectLockedCells = (flags & 0x0400) != 0;
			Sort = (flags & 0x0800) != 0;
			AutoFilter = (flags & 0x1000) != 0;
			PivotTables = (flags & 0x2000) != 0;
			SelectUnlockedCells = (flags & 0x4000) != 0;
		}
	}
}
