using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// A 128-byte compound file directory entry: the root storage, a storage or a stream.
	/// Entries compare as the CFB red-black trees order them: shorter name first, then upper-case names.
	/// </summary>
	internal class DirectoryEntry : IComparable<DirectoryEntry>
	{
		public const int ENTRY_SIZE = 128;

		public int ID;								// number of the entry in the directory
		public string Name;
		public byte EntryType;						// LocalStgType
		public byte NodeColor;						// DECORATION
		public int LeftChildDID = -1;
		public int RightChildDID = -1;
		public int MembersTreeNodeDID = -1;			// root of the storage's red-black tree of members
		public int StartSector = Sector.ENDOFCHAIN;	// first sector (or mini sector) of the stream
		public int Size;							// stream size in bytes

		// members of a storage by name; CFB names compare without case
		public Dictionary<string, DirectoryEntry> Members = new Dictionary<string, DirectoryEntry>(StringComparer.OrdinalIgnoreCase);

		public DirectoryEntry(int id, string name, LocalStgType type)
		{
			ID = id;
			Name = name;
			EntryType = (byte)type;
			if (type == LocalStgType.STGTY_INVALID) StartSector = 0;
		}

		public DirectoryEntry(int id, byte[] data, int offset)
		{
			ID = id;
			int nameLength = BitConverter.ToUInt16(data, offset + 64);	// in bytes, with the terminating zero
			Name = nameLength >= 2 && nameLength <= 64 ? Encoding.Unicode.GetString(data, offset, nameLength - 2) : string.Empty;
			EntryType = data[offset + 66];
			NodeColor = data[offset + 67];
			LeftChildDID = BitConverter.ToInt32(data, offset + 68);
			RightChildDID = BitConverter.ToInt32(data, offset + 72);
			MembersTreeNodeDID = BitConverter.ToInt32(data, offset + 76);
			StartSector = BitConverter.ToInt32(data, offset + 116);
			Size = BitConverter.ToInt32(data, offset + 120);	// version 3 files use only the low 32 bits
		}

		public void WriteTo(BinaryWriter writer)
		{
			byte[] name = Encoding.Unicode.GetBytes(Name);
			writer.Write(name);
			writer.Write(new byte[64 - name.Length]);
			writer.Write((short)(name.Length == 0 ? 0 : name.Length + 2));
			writer.Write(EntryType);
			writer.Write(NodeColor);
			writer.Write(LeftChildDID);
			writer.Write(RightChildDID);
			writer.Write(MembersTreeNodeDID);
			writer.Write(new byte[36]);	// CLSID, state bits, creation and modification times
			writer.Write(StartSector);
			writer.Write((long)Size);
		}

		public int CompareTo(DirectoryEntry other)
		{
			if (Name.Length != other.Name.Length) return Name.Length.CompareTo(other.Name.Length);
			return string.CompareOrdinal(Name.ToUpperInvariant(), other.Name.ToUpperInvariant());
		}
	}
}
