using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// Compound file (CFB version 3, 512-byte sectors): reads the streams of a file and writes streams into a new one.
	/// </summary>
	internal class CompoundFile
	{
		private const int EntriesInSector = Sector.SECTOR_SIZE / DirectoryEntry.ENTRY_SIZE;

		public XlsHeader Header;
		public SectorCollection Sectors;
		public FatTable FAT;
		public MiniFatTable MiniFAT;
		public List<DirectoryEntry> Entries;
		public DirectoryEntry Root;

		private byte[] miniStream;

		public CompoundFile()
		{
		}

		public CompoundFile(Stream stream)
		{
			MemoryStream file = new MemoryStream();
			stream.CopyTo(file);
			file.Position = 0;

			Header = new XlsHeader(new Sector(file));
			Sectors = new SectorCollection();
			while (file.Position < file.Length) Sectors.Add(new Sector(file));
			FAT = new FatTable(this);
			if (Header.sectMiniFatStart >= 0) MiniFAT = new MiniFatTable(this);

			Entries = new List<DirectoryEntry>();
			foreach (int sector in FAT.FindChain(Header.sectDirStart))
			{
				for (int j = 0; j < EntriesInSector; j++)
				{
					Entries.Add(new DirectoryEntry(Entries.Count, Sectors[sector].data, j * DirectoryEntry.ENTRY_SIZE));
				}
			}
			Root = Entries[0];
			miniStream = ReadEntry(Root);
			AddMembers(Root, Root.MembersTreeNodeDID);
		}

		// Fills the storage's Members from its red-black tree.
		private void AddMembers(DirectoryEntry storage, int did)
		{
			if (did < 0 || did >= Entries.Count || storage.Members.ContainsKey(Entries[did].Name)) return;
			DirectoryEntry entry = Entries[did];
			storage.Members[entry.Name] = entry;
			AddMembers(storage, entry.LeftChildDID);
			AddMembers(storage, entry.RightChildDID);
			if (entry.EntryType == (byte)LocalStgType.STGTY_STORAGE) AddMembers(entry, entry.MembersTreeNodeDID);
		}

		private byte[] ReadEntry(DirectoryEntry entry)
		{
			byte[] result = new byte[entry.Size];
			if (entry.Size == 0) return result;

			bool mini = entry.Size < Header.miniSectorCutoff && entry != Root;
			int blockSize = mini ? Sector.SECTOR_SIZE_MINI : Sector.SECTOR_SIZE;
			ArrayList chain = mini ? MiniFAT.FindChain(entry.StartSector) : FAT.FindChain(entry.StartSector);

			for (int i = 0; i < chain.Count && i * blockSize < result.Length; i++)
			{
				int block = (int)chain[i];
				int count = Math.Min(blockSize, result.Length - i * blockSize);
				if (mini) Array.Copy(miniStream, block * blockSize, result, i * blockSize, count);
				else Array.Copy(Sectors[block].data, 0, result, i * blockSize, count);
			}
			return result;
		}

		/// <summary>
		/// Returns the bytes of the named stream of the root storage, positioned at 0, or null when there is none.
		/// </summary>
		public MemoryStream FindStream(string name)
		{
			DirectoryEntry entry;
			if (!Root.Members.TryGetValue(name, out entry) || entry.EntryType != (byte)LocalStgType.STGTY_STREAM) return null;
			return new MemoryStream(ReadEntry(entry));
		}

		/// <summary>
		/// Writes a compound file holding the given streams in its root storage.
		/// </summary>
		public MemoryStream Save(MemoryStream[] streams, string[] names)
		{
			Header = new XlsHeader();
			FAT = new FatTable();
			MiniFAT = new MiniFatTable();
			Root = new DirectoryEntry(0, "Root Entry", LocalStgType.STGTY_ROOT);
			Root.NodeColor = (byte)DECORATION.BLACK;
			Entries = new List<DirectoryEntry>();
			Entries.Add(Root);

			MemoryStream body = new MemoryStream();		// the sectors after the header
			MemoryStream mini = new MemoryStream();		// the mini stream

			for (int i = 0; i < streams.Length; i++)
			{
				byte[] data = streams[i].ToArray();
				DirectoryEntry entry = new DirectoryEntry(Entries.Count, names[i], LocalStgType.STGTY_STREAM);
				entry.Size = data.Length;
				if (data.Length >= Header.miniSectorCutoff) entry.StartSector = AppendChain(body, FAT.fatTable, data, Sector.SECTOR_SIZE);
				else if (data.Length > 0) entry.StartSector = AppendChain(mini, MiniFAT.miniFatTable, data, Sector.SECTOR_SIZE_MINI);
				Entries.Add(entry);
				Root.Members[entry.Name] = entry;
			}

			if (mini.Length > 0)
			{
				Root.Size = (int)mini.Length;
				Root.StartSector = AppendChain(body, FAT.fatTable, mini.ToArray(), Sector.SECTOR_SIZE);
				byte[] miniFat = MiniFAT.GetStream().ToArray();
				Header.numSectMiniFat = miniFat.Length / Sector.SECTOR_SIZE;
				Header.sectMiniFatStart = AppendChain(body, FAT.fatTable, miniFat, Sector.SECTOR_SIZE);
			}

			DirectoryTree.Build(Root);
			while (Entries.Count % EntriesInSector != 0) Entries.Add(new DirectoryEntry(Entries.Count, string.Empty, LocalStgType.STGTY_INVALID));
			MemoryStream directory = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(directory);
			foreach (DirectoryEntry entry in Entries) entry.WriteTo(writer);
			Header.sectDirStart = AppendChain(body, FAT.fatTable, directory.ToArray(), Sector.SECTOR_SIZE);

			// FAT sectors, then DIFAT sectors for the FAT sectors beyond the 109 listed in the header
			int firstFat = FAT.Count;
			int fatCount = 0, difCount = 0;
			while (fatCount * Sector.SECTOR_SIZE / 4 < firstFat + fatCount + difCount)
			{
				fatCount++;
				difCount = fatCount > 109 ? (fatCount - 109 + 126) / 127 : 0;
			}
			for (int i = 0; i < fatCount; i++) FAT.Add(Sector.FATSECT);
			for (int i = 0; i < difCount; i++) FAT.Add(Sector.DIFSECT);

			Header.numSectFat = fatCount;
			for (int i = 0; i < fatCount && i < 109; i++) Header.sectFat[i] = firstFat + i;
			MemoryStream dif = new MemoryStream();
			writer = new BinaryWriter(dif);
			for (int k = 0; k < difCount; k++)
			{
				for (int j = 0; j < 127; j++)
				{
					int fat = 109 + k * 127 + j;
					writer.Write(fat < fatCount ? firstFat + fat : Sector.FREETEXT);
				}
				writer.Write(k < difCount - 1 ? firstFat + fatCount + k + 1 : Sector.ENDOFCHAIN);
			}
			if (difCount > 0)
			{
				Header.sectDifStart = firstFat + fatCount;
				Header.sectDif = difCount;
			}

			MemoryStream result = new MemoryStream();
			Header.GetStream().WriteTo(result);
			body.WriteTo(result);
			FAT.GetStream().WriteTo(result);
			dif.WriteTo(result);
			result.Position = 0;
			return result;
		}

		// Appends data as consecutive blocks of the target and chains them in the table; returns the first block.
		private static int AppendChain(MemoryStream target, List<int> table, byte[] data, int blockSize)
		{
			int start = table.Count;
			int blocks = (data.Length + blockSize - 1) / blockSize;
			for (int i = 1; i < blocks; i++) table.Add(start + i);
			table.Add(Sector.ENDOFCHAIN);
			target.Write(data, 0, data.Length);
			target.SetLength((long)(start + blocks) * blockSize);
			target.Position = target.Length;
			return start;
		}
	}
}
