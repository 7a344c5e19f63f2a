using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
	/// <summary>
	/// The HLINK record: a hyperlink of a cell with its display text, its target (a URL or file
	/// moniker) and its text mark (a place in the workbook).
	/// </summary>
	internal class HyperlinkRecord
	{
		/// <summary>
		/// Option flags of the HLINK record.
		/// </summary>
		internal struct HyperlinkOptions
		{
			internal int Flags;

			internal bool HasNoLink
			{
				get { return (Flags & 0x01) == 0; }
			}

			internal bool HasDescription
			{
				get { return (Flags & 0x14) == 0x14; }
			}

			internal bool HasTextMark
			{
				get { return (Flags & 0x08) != 0; }
			}

			internal bool HasTargetFrame
			{
				get { return (Flags & 0x80) != 0; }
			}

			internal bool HasUNCPath
			{
				get { return (Flags & 0x100) != 0; }
			}
		}

		public int FirstRow;
		public int FirstCol;
		public HyperlinkOptions Options;
		public string Description;
		public string Link;
		public string TextMark;

		public HyperlinkRecord(GenericBiff Biff)
		{
			try
			{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());
				FirstRow = reader.ReadUInt16();
				reader.ReadUInt16();
				FirstCol = reader.ReadUInt16();
				reader.ReadUInt16();
				reader.ReadBytes(20);			// GUID and stream version
				Options.Flags = reader.ReadInt32();

				if (Options.HasDescription)
					Description = ReadString(reader);
				if (Options.HasTargetFrame)
					ReadString(reader);
				if (Options.HasUNCPath)
					Link = ReadString(reader);
				else if (!Options.HasNoLink)
				{
					byte[] guid = reader.ReadBytes(16);
					// The file moniker's class id starts 03 03; the URL moniker's does not.
					if (guid[0] == 3 && guid[1] == 3)
					{
						int upLevels = reader.ReadUInt16();
						string path = StringFactory.ReadSimpleAsciiString(reader, reader.ReadInt32()).TrimEnd('\0');
						reader.ReadBytes(24);
						int size = reader.ReadInt32();
						if (size > 0)
						{
							int bytes = reader.ReadInt32();
							reader.ReadUInt16();
							path = StringFactory.ReadSimpleUnicodeString(reader, bytes);
						}
						for (int i = 0; i < upLevels; i++)
							path = "..\\" + path;
						Link = path;
					}
					else
					{
						int bytes = reader.ReadInt32();
						Link = StringFactory.ReadSimpleUnicodeString(reader, bytes).Split('\0')[0];
					}
				}
				if (Options.HasTextMark)
					TextMark = ReadString(reader);
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Hyperlink record.", e);
			}
		}

		// Reads a string whose 32-bit character count, the closing zero included, comes first.
		private static string ReadString(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			return StringFactory.ReadSimpleUnicodeString(reader, length * 2).TrimEnd('\0');
		}
	}
}
