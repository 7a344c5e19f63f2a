/*
 * Reads and writes compound files with 512-byte sectors. The pieces are a parsed header, the
 * sector list, a FAT and a mini FAT whose entries link blocks into chains, and a directory of
 * entries linked as red-black trees. Reading copies the whole input into memory and splits it into
 * sectors after the header. It then loads the FAT (through DIF sectors when the header has them)
 * and the mini FAT, and walks the directory chain and each storage's tree into Members
 * dictionaries. Saving rebuilds every part in a fixed order (stream data, mini stream, mini FAT,
 * directory, then FAT and DIF sectors), each appended so that block numbers equal table indexes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic; 

namespace Docs.Excel
{
    /// <summary>
    /// Turns each storage's Members dictionary into the sibling links, colors, entry types and
    /// child pointers the directory stores, by putting the children into a red-black tree.
    /// </summary>
    class DirectoryTree
    {
        /// <summary>
        /// A root without members keeps whatever MembersTreeNodeDID it already has; otherwise it
        /// points at the tree root of its direct children.
        /// </summary>
        public static void Build(DirectoryEntry rootEntry)
        {
            if (rootEntry.Members.Count > 0)
            {
                rootEntry.MembersTreeNodeDID = BuildStorageEntry(rootEntry);
            }
        }

        /// <summary>
        /// Inserts all children into a fresh tree, copies each node's color and left/right links
        /// into its entry, and returns the ID of the tree's root for the parent's child pointer.
        /// Any child with members of its own becomes a storage and is built recursively; every
        /// other child becomes a stream with no child tree (-1). Links are written as entry IDs, so
        /// IDs must equal the entries' indexes in the written directory.
        /// </summary>
        static private int BuildStorageEntry(DirectoryEntry storageEntry)
        {
            RedBlackTree<DirectoryEntry> dirEntryTree = new RedBlackTree<DirectoryEntry>();

            DirectoryEntry dirEntry;

            foreach (DirectoryEntry childEntry in storageEntry.Members.Values)
            {
                dirEntryTree.Add(childEntry);
            }

            // Each node's links are read from the finished tree, so the visiting order does not
            // change the result.
            foreach (RedBlackTreeNode<DirectoryEntry> node in dirEntryTree.InorderTreeWalk(dirEntryTree.Root))
            {
                dirEntry = node.Data;
                dirEntry.NodeColor = GetNodeColor(node.Color);
                dirEntry.LeftChildDID = GetNodeID(node.Left);
                dirEntry.RightChildDID = GetNodeID(node.Right);

                if (dirEntry.Members.Count > 0)
                {
                    dirEntry.EntryType = (byte)LocalStgType.STGTY_STORAGE;
                    dirEntry.MembersTreeNodeDID = BuildStorageEntry(dirEntry);
                }
                else
                {
                    dirEntry.EntryType = (byte)LocalStgType.STGTY_STREAM;
                    dirEntry.MembersTreeNodeDID = -1;
                }
            }

            // Both callers check that Members is non-empty, so Root here is a real node and not
            // the Nil sentinel.
            return dirEntryTree.Root.Data.ID;
        }

        static private int GetNodeID(RedBlackTreeNode<DirectoryEntry> node)
        {
            // The Nil sentinel stands for a missing child, stored as -1.
            if (node == RedBlackTreeNode<DirectoryEntry>.Nil)
            {
                return -1;
            }
            else
            {
                return node.Data.ID;
            }
        }

        static private byte GetNodeColor(NodeColor nodeColor)
        {
            // Any color other than black or red throws ArgumentException.
            switch (nodeColor)
            {
                case NodeColor.Black:
                    return (byte)DECORATION.BLACK;
                case NodeColor.Red:
                    return (byte)DECORATION.RED;
                default:
                    throw new ArgumentException();
            }
        }
    }
}

namespace Docs.Excel
{
	/// <summary>
	/// In-memory FAT: entry i holds the number of the sector that follows sector i in its chain, or
	/// one of Sector's negative markers.
	/// </summary>
	internal class FatTable
	{
        private const int FatSectInHead = 109;  // количество номеров (SID) FAT-секторов, перечисленных в заголовке файла
        private const byte FatRecordsInSector = 128;  // количество ячеек таблицы FAT, которые помещаются в 1 секторе

		/// <summary>
		/// Public so Save can pass the raw list to AppendChain; a list index is a sector number.
		/// </summary>
		public List<int> fatTable;
		
		public FatTable()
		{
            fatTable = new List<int>();
		}
		
        /// <summary>
        /// Without DIF sectors it reads numSectFat sectors from the header's sectFat list. With
        /// them it reads all 109 header slots and then every sector the DIF table lists. Each
        /// sector yields 128 ints, so 3 FAT sectors give 384 entries.
        /// </summary>
        public FatTable(CompoundFile CompoundFile)
        {
            XlsHeader xlsHead = CompoundFile.Header;
            SectorCollection Sectors = CompoundFile.Sectors;

            DifTable difTable = null;

            fatTable = new List<int>();

            Sector sector;

            int sectFatCount = xlsHead.numSectFat;  // общее количество FAT-секторов
			if (xlsHead.sectDif > 0) { sectFatCount = FatSectInHead; difTable = new DifTable(CompoundFile); }
			

            for (int i = 0; i < sectFatCount; i++)
            {
                // Sector numbers index Sectors, whose sector 0 is the block right after the
                // header.
                sector = Sectors[xlsHead.sectFat[i]];

                for (int j = 0; j < FatRecordsInSector; j++)
                {
                    fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
            }

            if (xlsHead.sectDif > 0)
            {
                for (int i = 0; i < difTable.Count; i++)
                {
                    sector = Sectors[difTable[i]];

                    for (int j = 0; j < FatRecordsInSector; j++)
                    {
                        fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                    }
                }
            }
        }

        public int this[int number]
        {
            get
            {
                return fatTable[number];
            }
            set
            {
                fatTable[number] = value;
            }
        }

        public void Add(int Value)
        {
            fatTable.Add(Value);
        }

        public int Count
        {
            get
            {
                return fatTable.Count;
            }
        }

        /// <summary>
        /// Follows the chain while the entry is a sector number, collecting each visited sector.
        /// The final sector is added only when its entry is ENDOFCHAIN; a chain ending on FREESECT,
        /// FATSECT or DIFSECT leaves it out. E.g. entries [1, -2] from start 0: add 0, move to 1,
        /// stop on -2 and add 1, giving [0, 1]. A negative start throws from the list indexer.
        /// </summary>
        public ArrayList FindChain(int StartNumber)
        {
            ArrayList result = new ArrayList();

            int position = StartNumber;
            while (fatTable[position] >= 0)
            {
                // A chain longer than the whole table must loop back on itself, so it is rejected
                // instead of running forever.
                if (result.Count >= fatTable.Count) throw new Exception("Invalid sector chain.");
                result.Add(position);
                position = fatTable[position];
            }

            switch (fatTable[position])
            {
                case Sector.ENDOFCHAIN: result.Add(position); break;
                case Sector.FREESECT: break;
                case Sector.FATSECT: break;
                case Sector.DIFSECT: break;
            }
            return result;
        }

        /// <summary>
        /// Writes every entry as a 4-byte int, then pads up to whole 512-byte sectors.
        /// </summary>
        public MemoryStream GetStream()
        {
            int StreamSize = this.Count * 4;

            MemoryStream stream = new MemoryStream(StreamSize);
            BinaryWriter Writer = new BinaryWriter(stream);

            for (int i = 0; i < fatTable.Count; i++)
            {
                Writer.Write(fatTable[i]);
            }

            //выравнивание до 512 байта
            if (stream.Length % Sector.SECTOR_SIZE != 0)
            {
                // E.g. 130 entries are 520 bytes: 520 / 512 = 1, so the length becomes 2 * 512 =
                // 1024.
                int sectorCount = StreamSize / Sector.SECTOR_SIZE;
                stream.SetLength((sectorCount + 1) * Sector.SECTOR_SIZE);
            }

            // Position is at StreamSize after the writes, so only the padding is filled. Each
            // padded 0xFF int reads as -1, that is FREESECT.
            for (int i = StreamSize; i < stream.Length; i++)
                stream.WriteByte(255);

            stream.Position = 0;
            return stream;
        }
    }
}

namespace Docs.Excel
{
    /// <summary>
    /// The same chain table as FatTable, but its indexes are 64-byte blocks of the mini stream.
    /// </summary>
    class MiniFatTable
    {
        private const byte MiniFatRecordsInSector = 128;

        public List<int> miniFatTable;

        public MiniFatTable()
        {
            miniFatTable = new List<int>();
        }

        /// <summary>
        /// Its sectors are found through the main FAT from the header's sectMiniFatStart, so the
        /// FAT must be loaded first; each sector on that chain adds 128 entries.
        /// </summary>
        public MiniFatTable(CompoundFile CompoundFile)
        {
            XlsHeader xlsHead = CompoundFile.Header;
            FatTable FAT = CompoundFile.FAT;
            SectorCollection Sectors = CompoundFile.Sectors;

            miniFatTable = new List<int>();

            ArrayList miniFatSectors = FAT.FindChain(xlsHead.sectMiniFatStart);

            for (int i = 0; i < miniFatSectors.Count; i++)
            {
                Sector sector = Sectors[(int)miniFatSectors[i]];

                for (int j = 0; j < MiniFatRecordsInSector; j++)
                {
                    miniFatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
            }
        }

        public int this[int number]
        {
            get
            {
                return miniFatTable[number];
            }
            set
            {
                miniFatTable[number] = value;
            }
        }

        public void Add(int Value)
        {
            miniFatTable.Add(Value);
        }

        public int Count
        {
            get
            {
                return miniFatTable.Count;
            }
        }

        /// <summary>
        /// Same walk, end rule and loop guard as FatTable.FindChain, over mini block numbers.
        /// </summary>
        public ArrayList FindChain(int StartNumber)
        {
            ArrayList result = new ArrayList();

            int position = StartNumber;
            while (miniFatTable[position] >= 0)
            {
                if (result.Count >= miniFatTable.Count) throw new Exception("Invalid sector chain.");
                result.Add(position);
                position = miniFatTable[position];
            }

            switch (miniFatTable[position])
            {
                case Sector.ENDOFCHAIN: result.Add(position); break;
                case Sector.FREESECT: break;
                case Sector.FATSECT: break;
                case Sector.DIFSECT: break;
            }
            return result;
        }

        /// <summary>
        /// Padded to 512-byte sectors rather than 64-byte blocks because Save stores the mini FAT
        /// in regular sectors; padding entries read as FREESECT.
        /// </summary>
        public MemoryStream GetStream()
        {
            int StreamSize = this.Count * 4;

            MemoryStream stream = new MemoryStream(StreamSize);
            BinaryWriter Writer = new BinaryWriter(stream);

            for (int i = 0; i < miniFatTable.Count; i++)
            {
                Writer.Write(miniFatTable[i]);
            }

            //выравнивание до 512 байта
            if (stream.Length % Sector.SECTOR_SIZE != 0)
            {
                int sectorCount = StreamSize / Sector.SECTOR_SIZE;
                stream.SetLength((sectorCount + 1) * Sector.SECTOR_SIZE);
            }

            for (int i = StreamSize; i < stream.Length; i++)
                stream.WriteByte(255);

            stream.Position = 0;
            return stream;
        }
    }
}

namespace Docs.Excel
{
    /// <summary>
    /// One block of raw bytes, plus the chain marker values and block sizes the tables and
    /// CompoundFile use.
    /// </summary>
    class Sector
    {
        public const int ENDOFCHAIN = -2;    // конец цепочки
        public const int FREESECT = -1;      // свободно
        public const int FATSECT = -3;       // сектор таблицы FAT
        public const int DIFSECT = -4;       // сектор таблицы DIF

        public const int SECTOR_SIZE = 512;       // размер стандартного сектора в байтах
        public const int SECTOR_SIZE_MINI = 64;   // размер миникатегории в байтах

        public byte[] data;

        public Sector(Stream stream)
        {
            ReadSector(stream, SECTOR_SIZE);
        }

        public Sector(Stream stream, int SectorSize)
        {
            ReadSector(stream, SectorSize);
        }

        /// <summary>
        /// Allocates a new buffer on every call; bytes past what Read returns stay zero, so a short
        /// final sector is zero-filled.
        /// </summary>
        public void ReadSector(Stream stream, int SectorSize)
        {
            data = new byte[SectorSize];
            stream.Read(data, 0, SectorSize);
        }

        /// <summary>
        /// The stream wraps data itself, so writes through it change this sector.
        /// </summary>
        public MemoryStream GetStream()
        {
            return new MemoryStream(data);
        }
    }
}

namespace Docs.Excel
{
    /// <summary>
    /// Sectors in file order; the index is the sector number used by the FAT, directory and header
    /// fields.
    /// </summary>
    class SectorCollection
    {
        public ArrayList SectorList;

        public SectorCollection()
        {
            SectorList = new ArrayList();
        }
   
        public void Add(Sector sector)
        {
            SectorList.Add(sector);
        }

		public Sector this[int index]
        {
			get
            {
                return (Sector)SectorList[index];
            }
			set
            {
                SectorList[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return SectorList.Count;
            }
        }

        /// <summary>
        /// Concatenates all sectors in order and leaves the stream positioned at its end, so a
        /// reader must rewind it first.
        /// </summary>
        public MemoryStream GetStream()
        {
            MemoryStream stream = new MemoryStream();
            for (int i = 0; i < this.Count; i++)
            {
                Sector sector = (Sector)SectorList[i];
                sector.GetStream().WriteTo(stream);
            }
            return stream;
        }
    }
}

namespace Docs.Excel
{
	/// <summary>
	/// The 512-byte block that opens a compound file; fields follow its layout, and GetStream
	/// writes them back in the same order.
	/// </summary>
	internal class XlsHeader
	{
        public const ulong MAGIC_NUMBER = 0xE11AB1A1E011CFD0;   // сигнатура файла (D0 CF 11 E0 A1 B1 1A E1)

        /// <summary>
        /// The reading constructor replaces this array with the sector's own buffer.
        /// </summary>
        public byte[] buffHead = new byte[512];

		//------------------- секция заголовка структурированного хранилища -------------------//
        public ulong sig;               // сигнатура файла
        public ulong clsID1;            // первая часть индентификационного номера XLS документа
        public ulong clsID2;            // вторая часть индентификационного номера XLS документа
        public short minorVersion;      // минорный номер версии документа
        public short dllVersion;        // мажорный номер версии документа (обычно 0x3 или 0x4)
        public ushort byteOrder;        // порядок следования байтов
        public short sectorShift;       // структурированные хранилища основываются на "секторах"; номер сектора определяется с помощью (2 в степени sectorShift)
        public short miniSectorShift;   // важно для последующей работы с BIFF-документом
        public short reserved;          // зарезервированное поле
        public int reserved1;           // зарезервированное поле
        public int reserved2;           // зарезервированное поле
        public int numSectFat;          // количество секторов, содержащих таблицу файла
        public int sectDirStart;        // SID первого сектора каталога (в котором хранятся записи каталога)
        public int signature;           // зарезервированное поле
        public int miniSectorCutoff;    // максимальное количество байтов в маленьком сектора (должно быть 4096)
        public int sectMiniFatStart;    // SID'ы маленькой таблицы FAT
        public int numSectMiniFat;      // количество секторов MiniFAT
        public int sectDifStart;        // SID первого сектора DIF
        public int sectDif;             // количество секторов DIF (обычно 0)
        public int[] sectFat = new int[109];  // номера (SID) FAT-секторов, перечисленных в заголовке файла

        //---------------------------------------- конец ----------------------------------------//

        public XlsHeader(Sector InputSector)
        {
            // Fields are read at fixed offsets; the 109 sectFat ints start at 76 and end exactly
            // at 512.
            buffHead = InputSector.data;

            sig = BitConverter.ToUInt64(buffHead, 0);

            // Nothing else is parsed when the first 8 bytes do not match the signature.
            if (sig != MAGIC_NUMBER) throw new Exception("Invalid header identification number.");

            clsID1 = BitConverter.ToUInt64(buffHead, 8);
            clsID2 = BitConverter.ToUInt64(buffHead, 16);
            minorVersion = BitConverter.ToInt16(buffHead, 24);
            dllVersion = BitConverter.ToInt16(buffHead, 26);
            byteOrder = BitConverter.ToUInt16(buffHead, 28);
            sectorShift = BitConverter.ToInt16(buffHead, 30);
            miniSectorShift = BitConverter.ToInt16(buffHead, 32);
            reserved = BitConverter.ToInt16(buffHead, 34);
            reserved1 = BitConverter.ToInt32(buffHead, 36);
            reserved2 = BitConverter.ToInt32(buffHead, 40);
            numSectFat = BitConverter.ToInt32(buffHead, 44);
            sectDirStart = BitConverter.ToInt32(buffHead, 48);
            signature = BitConverter.ToInt32(buffHead, 52);
            miniSectorCutoff = BitConverter.ToInt32(buffHead, 56);
            sectMiniFatStart = BitConverter.ToInt32(buffHead, 60);
            numSectMiniFat = BitConverter.ToInt32(buffHead, 64);
            sectDifStart = BitConverter.ToInt32(buffHead, 68);
            sectDif = BitConverter.ToInt32(buffHead, 72);
            for (int i = 0; i < sectFat.Length; i++)
            {
                sectFat[i] = BitConverter.ToInt32(buffHead, 76 + 4 * i);
            }
        }

        /// <summary>
        /// Defaults for a new file. sectorShift 9 and miniSectorShift 6 give 2^9 = 512-byte sectors
        /// and 2^6 = 64-byte mini blocks, matching Sector's sizes, and the mini cutoff is 0x1000 =
        /// 4096 bytes. The mini FAT and DIF starts stay ENDOFCHAIN and all 109 FAT slots FREESECT
        /// until Save fills them.
        /// </summary>
        public XlsHeader()
        {
            sig = MAGIC_NUMBER;
            clsID1 = 0;
            clsID2 = 0;
            minorVersion = 0x3E;
            dllVersion = 0x3;
            byteOrder = 0xFFFE;
            sectorShift = 0x9;
            miniSectorShift = 0x6;
            reserved = 0;
            reserved1 = 0;
            reserved2 = 0;
            numSectFat = 0;
            sectDirStart = 0;
            signature = 0;
            miniSectorCutoff = 0x1000;
            sectMiniFatStart = Sector.ENDOFCHAIN;
            numSectMiniFat = 0;
            sectDifStart = Sector.ENDOFCHAIN;
            sectDif = 0;
            sectFat = new int[109];
            for (byte i = 0; i < 109; i++) sectFat[i] = Sector.FREESECT;
        }

        /// <summary>
        /// Three ulongs (24 bytes), six shorts (12) and ten ints (40) reach offset 76. The 109 FAT
        /// slots add 436 bytes, making exactly one 512-byte sector.
        /// </summary>
        public MemoryStream GetStream()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(stream);

            Writer.Write(sig);
            Writer.Write(clsID1);
            Writer.Write(clsID2);
            Writer.Write(minorVersion);
            Writer.Write(dllVersion);
            Writer.Write(byteOrder);
            Writer.Write(sectorShift);
            Writer.Write(miniSectorShift);
            Writer.Write(reserved);
            Writer.Write(reserved1);
            Writer.Write(reserved2);
            Writer.Write(numSectFat);
            Writer.Write(sectDirStart);
            Writer.Write(signature);
            Writer.Write(miniSectorCutoff);
            Writer.Write(sectMiniFatStart);
            Writer.Write(numSectMiniFat);
            Writer.Write(sectDifStart);
            Writer.Write(sectDif);
            foreach (int i in sectFat) Writer.Write(i);
            stream.Position = 0;
            return stream;
        }
    }
}


namespace Docs.Excel
{
	/// <summary>
	/// Compound file (CFB version 3, 512-byte sectors): reads the streams of a file and writes streams into a new one.
	/// </summary>
	internal class CompoundFile
	{
		/// <summary>
		/// The directory is read and written in whole sectors of entries.
		/// </summary>
		private const int EntriesInSector = Sector.SECTOR_SIZE / DirectoryEntry.ENTRY_SIZE;

		public XlsHeader Header;
		public SectorCollection Sectors;
		public FatTable FAT;
		public MiniFatTable MiniFAT;
		public List<DirectoryEntry> Entries;
		public DirectoryEntry Root;

		/// <summary>
		/// The root entry's data: all small streams packed as 64-byte blocks and addressed by
		/// MiniFAT chains.
		/// </summary>
		private byte[] miniStream;

		public CompoundFile()
		{
		}

		public CompoundFile(Stream stream)
		{
			// Copies the input so it can be split freely. The first 512 bytes become the header
			// and each later 512-byte block becomes Sectors[i], so sector i starts at file offset
			// 512 * (i + 1).
			MemoryStream file = new MemoryStream();
			stream.CopyTo(file);
			file.Position = 0;

			Header = new XlsHeader(new Sector(file));
			Sectors = new SectorCollection();
			while (file.Position < file.Length) Sectors.Add(new Sector(file));
			FAT = new FatTable(this);
			// A negative start such as ENDOFCHAIN means no mini FAT, and MiniFAT stays null.
			if (Header.sectMiniFatStart >= 0) MiniFAT = new MiniFatTable(this);

			Entries = new List<DirectoryEntry>();
			// Each directory entry gets its index as ID, so the DIDs in tree links index Entries
			// directly.
			foreach (int sector in FAT.FindChain(Header.sectDirStart))
			{
				for (int j = 0; j < EntriesInSector; j++)
				{
					Entries.Add(new DirectoryEntry(Entries.Count, Sectors[sector].data, j * DirectoryEntry.ENTRY_SIZE));
				}
			}
			// Entry 0 is the root, and its data is the mini stream. It is read through the regular
			// FAT because ReadEntry never treats the root as mini, and it must be loaded before
			// any small stream is read.
			Root = Entries[0];
			miniStream = ReadEntry(Root);
			AddMembers(Root, Root.MembersTreeNodeDID);
		}

		// Fills the storage's Members from its red-black tree.
		private void AddMembers(DirectoryEntry storage, int did)
		{
			// Stops on -1 or any out-of-range DID, and on a name already in this storage, which
			// also ends a walk whose links lead back to a visited entry. Left and right siblings
			// join the same storage; a storage's own tree fills that entry's Members.
			if (did < 0 || did >= Entries.Count || storage.Members.ContainsKey(Entries[did].Name)) return;
			DirectoryEntry entry = Entries[did];
			storage.Members[entry.Name] = entry;
			AddMembers(storage, entry.LeftChildDID);
			AddMembers(storage, entry.RightChildDID);
			if (entry.EntryType == (byte)LocalStgType.STGTY_STORAGE) AddMembers(entry, entry.MembersTreeNodeDID);
		}

		/// <summary>
		/// Copies an entry's data along its chain into a buffer of exactly entry.Size bytes.
		/// Entries below miniSectorCutoff, except the root, are read as 64-byte blocks from
		/// miniStream via MiniFAT, which exists only when the file has a mini FAT. E.g. Size 100
		/// with mini chain [5, 6] copies 64 bytes from offset 320, then 36 from offset 384.
		/// </summary>
		private byte[] ReadEntry(DirectoryEntry entry)
		{
			byte[] result = new byte[entry.Size];
			if (entry.Size == 0) return result;

			bool mini = entry.Size < Header.miniSectorCutoff && entry != Root;
			int blockSize = mini ? Sector.SECTOR_SIZE_MINI : Sector.SECTOR_SIZE;
			ArrayList chain = mini ? MiniFAT.FindChain(entry.StartSector) : FAT.FindChain(entry.StartSector);

			// Stops when the chain or the buffer ends, so the last block is copied only in part
			// and a short chain leaves trailing zeros.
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
			// Looks only at direct members of the root, so streams inside sub-storages are not
			// found; a storage by that name also gives null.
			if (!Root.Members.TryGetValue(name, out entry) || entry.EntryType != (byte)LocalStgType.STGTY_STREAM) return null;
			return new MemoryStream(ReadEntry(entry));
		}

		/// <summary>
		/// Writes a compound file holding the given streams in its root storage.
		/// </summary>
		public MemoryStream Save(MemoryStream[] streams, string[] names)
		{
			// Rebuilds every table from nothing, replacing anything this object read earlier.
			Header = new XlsHeader();
			FAT = new FatTable();
			MiniFAT = new MiniFatTable();
			Root = new DirectoryEntry(0, "Root Entry", LocalStgType.STGTY_ROOT);
			Root.NodeColor = (byte)DECORATION.BLACK;
			Entries = new List<DirectoryEntry>();
			Entries.Add(Root);

			MemoryStream body = new MemoryStream();		// the sectors after the header
			MemoryStream mini = new MemoryStream();		// the mini stream

			// streams and names are paired by index. A later stream whose name is already used
			// replaces the earlier one in Root.Members, though both stay in Entries.
			for (int i = 0; i < streams.Length; i++)
			{
				byte[] data = streams[i].ToArray();
				DirectoryEntry entry = new DirectoryEntry(Entries.Count, names[i], LocalStgType.STGTY_STREAM);
				entry.Size = data.Length;
				// Streams of 4096 bytes or more go into regular sectors and shorter non-empty ones
				// into 64-byte mini blocks; empty streams get no chain.
				if (data.Length >= Header.miniSectorCutoff) entry.StartSector = AppendChain(body, FAT.fatTable, data, Sector.SECTOR_SIZE);
				else if (data.Length > 0) entry.StartSector = AppendChain(mini, MiniFAT.miniFatTable, data, Sector.SECTOR_SIZE_MINI);
				Entries.Add(entry);
				Root.Members[entry.Name] = entry;
			}

			// With no small streams the header keeps ENDOFCHAIN as its mini FAT start.
			if (mini.Length > 0)
			{
				// This is the padded length, a multiple of 64, since AppendChain extends mini to
				// whole blocks.
				Root.Size = (int)mini.Length;
				Root.StartSector = AppendChain(body, FAT.fatTable, mini.ToArray(), Sector.SECTOR_SIZE);
				byte[] miniFat = MiniFAT.GetStream().ToArray();
				// GetStream pads the mini FAT to whole sectors, so this division is exact.
				Header.numSectMiniFat = miniFat.Length / Sector.SECTOR_SIZE;
				Header.sectMiniFatStart = AppendChain(body, FAT.fatTable, miniFat, Sector.SECTOR_SIZE);
			}

			// Runs after all entries exist, filling their links, colors and types from
			// Root.Members.
			DirectoryTree.Build(Root);
			while (Entries.Count % EntriesInSector != 0) Entries.Add(new DirectoryEntry(Entries.Count, string.Empty, LocalStgType.STGTY_INVALID));
			// The invalid filler entries make Entries fill whole sectors while each ID still
			// equals its index.
			MemoryStream directory = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(directory);
			foreach (DirectoryEntry entry in Entries) entry.WriteTo(writer);
			Header.sectDirStart = AppendChain(body, FAT.fatTable, directory.ToArray(), Sector.SECTOR_SIZE);

			// FAT sectors, then DIFAT sectors for the FAT sectors beyond the 109 listed in the header
			int firstFat = FAT.Count;
			// firstFat is also the next free sector number, since body holds one sector per FAT
			// entry so far. The loop finds the smallest FAT that also covers its own sectors and
			// the DIF sectors. Each FAT sector holds 512 / 4 = 128 entries, and every FAT and DIF
			// sector needs one. E.g. firstFat = 200: one sector gives 128 < 201, two give 256 >=
			// 202, so fatCount = 2.
			int fatCount = 0, difCount = 0;
			while (fatCount * Sector.SECTOR_SIZE / 4 < firstFat + fatCount + difCount)
			{
				fatCount++;
				// Past the 109 header slots, each DIF sector lists 127 FAT sectors, so this is the
				// ceiling of (fatCount - 109) / 127. E.g. 110 FAT sectors need (1 + 126) / 127 =
				// 1.
				difCount = fatCount > 109 ? (fatCount - 109 + 126) / 127 : 0;
			}
			// FAT sectors, then DIF sectors, follow body in this order in the output.
			for (int i = 0; i < fatCount; i++) FAT.Add(Sector.FATSECT);
			for (int i = 0; i < difCount; i++) FAT.Add(Sector.DIFSECT);

			Header.numSectFat = fatCount;
			// The header lists at most the first 109 FAT sectors; the rest go into the DIF sectors
			// below.
			for (int i = 0; i < fatCount && i < 109; i++) Header.sectFat[i] = firstFat + i;
			MemoryStream dif = new MemoryStream();
			writer = new BinaryWriter(dif);
			// Each DIF sector holds 127 FAT sector numbers, FREESECT past the last one, then the
			// next DIF sector or ENDOFCHAIN: 128 ints, 512 bytes.
			for (int k = 0; k < difCount; k++)
			{
				for (int j = 0; j < 127; j++)
				{
					int fat = 109 + k * 127 + j;
					writer.Write(fat < fatCount ? firstFat + fat : Sector.FREESECT);
				}
				writer.Write(k < difCount - 1 ? firstFat + fatCount + k + 1 : Sector.ENDOFCHAIN);
			}
			if (difCount > 0)
			{
				Header.sectDifStart = firstFat + fatCount;
				Header.sectDif = difCount;
			}

			// Output order matches the assigned sector numbers: header, body from sector 0, FAT
			// from firstFat, DIF after it. FAT.GetStream gives exactly fatCount sectors, since its
			// entry count lies above (fatCount - 1) * 128 and at most fatCount * 128.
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
			// Requires target to hold exactly table.Count blocks already, so block numbers match
			// table indexes. Each block but the last points to the next, the last gets ENDOFCHAIN,
			// and target is zero-padded to whole blocks. E.g. 1300 bytes at start 3 with 512-byte
			// blocks: 3 blocks, entries 3 to 5 become 4, 5, -2, and target grows to 6 * 512 = 3072
			// bytes.
			int start = table.Count;
			int blocks = (data.Length + blockSize - 1) / blockSize;
			for (int i = 1; i < blocks; i++) table.Add(start + i);
			table.Add(Sector.ENDOFCHAIN);
			target.Write(data, 0, data.Length);
			target.SetLength((long)(start + blocks) * blockSize);
			// After SetLength the position is still at the end of the data, so without this the
			// next append would write over the padding.
			target.Position = target.Length;
			return start;
		}
	}
}
