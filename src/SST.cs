using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// The shared string table: every distinct text of the cells once, which the cells point at by
	/// index. In an XLS file it is the SST record with its CONTINUE records, in an XLSX file the
	/// part xl/sharedStrings.xml.
	/// </summary>
	internal class SST
	{
		/// <summary>
		/// Most bytes of data one record holds; the rest goes into CONTINUE records.
		/// </summary>
		private const int MaxRecordData = 8224;

		internal List<RichTextString> RichStringList;
		/// <summary>
		/// Count of the cells that point at the table, written as the total count of strings.
		/// </summary>
		private int countOfStrings;
		/// <summary>
		/// Index of each string added by AddUserStrings, keyed by its text and its runs.
		/// </summary>
		private Dictionary<string, int> indexes;

		public SST(ExcelWorkbook Workbook)
		{
			RichStringList = new List<RichTextString>();
			indexes = new Dictionary<string, int>();
		}

		/// <summary>
		/// Reads the si elements of xl/sharedStrings.xml: a plain t element, or r elements each
		/// with its rPr font and its t text. A run without rPr gets the default font of a new font.
		/// </summary>
		public SST(PackagePart SSTPart, ExcelWorkbook Workbook) : this(Workbook)
		{
			XmlDocument document = new XmlDocument();
			document.Load(new MemoryStream(SSTPart.PartData));
			foreach (XmlNode si in document.GetElementsByTagName("si"))
			{
				RichTextString rich = new RichTextString(null);
				foreach (XmlNode child in si.ChildNodes)
				{
					if (child.Name == "t")
						rich.RichString.Add(new RichTextRun(child.InnerText, null, 0));
					else if (child.Name == "r")
					{
						ExcelCellFont font = new ExcelCellFont();
						string text = string.Empty;
						foreach (XmlNode runChild in child.ChildNodes)
						{
							if (runChild.Name == "rPr")
								font = new ExcelCellFont(runChild);
							else if (runChild.Name == "t")
								text = runChild.InnerText;
						}
						rich.RichString.Add(new RichTextRun(text, font, 0));
					}
				}
				RichStringList.Add(rich);
			}
		}

		/// <summary>
		/// Reads the SST record and the CONTINUE records after it, which leave the stream at the
		/// first record that is not a CONTINUE; with a password each CONTINUE is decrypted in step.
		/// Characters split between records go on after a new option byte. Text before the first
		/// run of a rich string gets font 0.
		/// </summary>
		public SST(GenericBiff Biff, Stream WorkbookStream, ExcelCellFontCollection Fonts, ExcelWorkbook Workbook, BiffDecrypter Decrypter) : this(Workbook)
		{
			try
			{
				MemoryStream data = new MemoryStream();
				List<long> bounds = new List<long>();
				data.Write(Biff.Data, 0, Biff.Data.Length);
				while (WorkbookStream.Length - WorkbookStream.Position >= 4)
				{
					long position = WorkbookStream.Position;
					GenericBiff next = new GenericBiff(WorkbookStream);
					if (next.Id != (short)BIFF8Types.ContinueRecord)
					{
						WorkbookStream.Position = position;
						break;
					}
					if (Decrypter != null) next = Decrypter.Decrypt(next);
					bounds.Add(data.Length);
					data.Write(next.Data, 0, next.Data.Length);
				}
				data.Position = 0;
				BinaryReader reader = new BinaryReader(data);
				countOfStrings = reader.ReadInt32();
				int unique = reader.ReadInt32();
				for (int i = 0; i < unique; i++)
				{
					int length = reader.ReadUInt16();
					byte options = reader.ReadByte();
					int runs = (options & 0x08) != 0 ? reader.ReadUInt16() : 0;
					int extended = (options & 0x04) != 0 ? reader.ReadInt32() : 0;

					StringBuilder text = new StringBuilder();
					while (text.Length < length)
					{
						int size = (options & 0x01) != 0 ? 2 : 1;
						long left = data.Length - data.Position;
						foreach (long bound in bounds)
							if (bound >= data.Position)
							{
								left = bound - data.Position;
								break;
							}
						if (left < size)
						{
							options = reader.ReadByte();
							continue;
						}
						int count = (int)Math.Min(length - text.Length, left / size);
						if (size == 2)
							text.Append(StringFactory.ReadSimpleUnicodeString(reader, count * 2));
						else
							text.Append(StringFactory.ReadSimpleAsciiString(reader, count));
					}

					string value = text.ToString();
					RichTextString rich = new RichTextString(null);
					int start = 0;
					ExcelCellFont font = null;
					int indFont = 0;
					for (int k = 0; k < runs; k++)
					{
						int first = Math.Min(reader.ReadUInt16(), value.Length);
						int ifnt = reader.ReadUInt16();
						if (first > start)
							rich.RichString.Add(new RichTextRun(value.Substring(start, first - start), font ?? Fonts[0], indFont));
						start = Math.Max(start, first);
						font = Fonts[ifnt];
						indFont = ifnt;
					}
					if (start < value.Length || rich.Count == 0)
						rich.RichString.Add(new RichTextRun(value.Substring(start), font, indFont));
					reader.ReadBytes(extended);
					RichStringList.Add(rich);
				}
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of SST record.", e);
			}
		}

		/// <summary>
		/// Adds a cell's text and returns its index; an equal text with equal runs is added once.
		/// Rich runs must have IndFont set to the font table being written.
		/// </summary>
		internal int AddUserStrings(RichTextString UserString)
		{
			countOfStrings++;
			string key = UserString.ToString();
			if (UserString.IsRichString)
				foreach (RichTextRun run in UserString.RichString)
					key += "\0" + run._Text.Length + "," + run.IndFont;
			int index;
			if (!indexes.TryGetValue(key, out index))
			{
				index = RichStringList.Count;
				indexes.Add(key, index);
				RichStringList.Add(UserString);
			}
			return index;
		}

		/// <summary>
		/// Writes the SST record, two-byte characters each, and CONTINUE records for what passes
		/// 8224 bytes. A string header never splits; characters split with a new option byte and
		/// runs split between two runs.
		/// </summary>
		internal void WriteTo(WorkbookWriter writer)
		{
			List<byte[]> records = new List<byte[]>();
			MemoryStream record = new MemoryStream();
			BinaryWriter data = new BinaryWriter(record);
			data.Write(countOfStrings);
			data.Write(RichStringList.Count);
			foreach (RichTextString rich in RichStringList)
			{
				string text = rich.ToString();
				bool isRich = rich.IsRichString;
				if (record.Length + (isRich ? 7 : 5) > MaxRecordData)
					NewRecord(records, ref record, ref data);
				data.Write((ushort)text.Length);
				data.Write((byte)(isRich ? 0x09 : 0x01));
				if (isRich)
					data.Write((ushort)rich.Count);
				foreach (char c in text)
				{
					if (record.Length + 2 > MaxRecordData)
					{
						NewRecord(records, ref record, ref data);
						data.Write((byte)0x01);
					}
					data.Write((ushort)c);
				}
				if (isRich)
				{
					RichTextFormat format = new RichTextFormat(rich);
					for (int k = 0; k < format.Count; k++)
					{
						if (record.Length + 4 > MaxRecordData)
							NewRecord(records, ref record, ref data);
						data.Write((ushort)format.CharIndexes[k]);
						data.Write((ushort)format.FontIndexes[k]);
					}
				}
			}
			records.Add(record.ToArray());

			for (int i = 0; i < records.Count; i++)
			{
				writer.NotCryptedWrite(i == 0 ? (short)0x00FC : (short)BIFF8Types.ContinueRecord);
				writer.NotCryptedWrite((short)records[i].Length);
				writer.Write(records[i]);
			}
		}

		private static void NewRecord(List<byte[]> records, ref MemoryStream record, ref BinaryWriter data)
		{
			records.Add(record.ToArray());
			record = new MemoryStream();
			data = new BinaryWriter(record);
		}

		/// <summary>
		/// Creates the part xl/sharedStrings.xml; the workbook part's relationship to it is made by
		/// the caller.
		/// </summary>
		internal void CreateSSTPart(Package package, Uri WorkbookUri, CompressionOption compression)
		{
			PackagePart part = package.CreatePart(new Uri("/xl/sharedStrings.xml", UriKind.Relative),
				"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml");
			part.compression = compression;
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream, Encoding.UTF8);
			sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
			sw.Write("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" count=\"" +
				countOfStrings.ToString() + "\" uniqueCount=\"" + RichStringList.Count.ToString() + "\">");
			foreach (RichTextString rich in RichStringList)
			{
				sw.Write("<si>");
				if (rich.IsRichString)
				{
					foreach (RichTextRun run in rich.RichString)
						sw.Write("<r><rPr>" + run._Font.CreateTagRichFont() + "</rPr><t xml:space=\"preserve\">" +
							package.XmlValidateString(run._Text) + "</t></r>");
				}
				else
					sw.Write("<t xml:space=\"preserve\">" + package.XmlValidateString(rich.ToString()) + "</t>");
				sw.Write("</si>");
			}
			sw.Write("</sst>");
			sw.Flush();
			part.PartData = stream.ToArray();
			stream.Close();
		}
	}
}
