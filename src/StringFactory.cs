using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
	/// <summary>
	/// Reads and writes the string forms of BIFF8 records.
	/// </summary>
	internal static class StringFactory
	{
		/// <summary>
		/// Reads an unicode string whose 16-bit character count comes first.
		/// </summary>
		internal static string ReadComplexString(BinaryReader reader)
		{
			return ReadComplexString(reader, reader.ReadUInt16());
		}

		/// <summary>
		/// Reads an unicode string of the given character count: an option byte (bit 0: two bytes
		/// a character, bit 2: extended data, bit 3: rich text runs), the run count and the size of
		/// the extended data where the options say so, the characters, then the runs and the
		/// extended data, which are skipped.
		/// </summary>
		internal static string ReadComplexString(BinaryReader reader, int length)
		{
			byte options = reader.ReadByte();
			int runs = 0;
			int extended = 0;
			if ((options & 0x08) != 0)
				runs = reader.ReadUInt16();
			if ((options & 0x04) != 0)
				extended = reader.ReadInt32();

			string value;
			if ((options & 0x01) != 0)
				value = Encoding.Unicode.GetString(reader.ReadBytes(length * 2));
			else
				value = ReadSimpleAsciiString(reader, length);

			reader.ReadBytes(runs * 4 + extended);
			return value;
		}

		/// <summary>
		/// Reads the given count of one-byte characters.
		/// </summary>
		internal static string ReadSimpleAsciiString(BinaryReader reader, int length)
		{
			return Encoding.GetEncoding("iso-8859-1").GetString(reader.ReadBytes(length));
		}

		/// <summary>
		/// Reads the given count of bytes as two-byte characters.
		/// </summary>
		internal static string ReadSimpleUnicodeString(BinaryReader reader, int length)
		{
			return Encoding.Unicode.GetString(reader.ReadBytes(length));
		}

		/// <summary>
		/// Returns the bytes of a string as the record that holds it needs them:
		/// FormulaOrSST - 16-bit character count, option byte 1, two-byte characters;
		/// Description - 32-bit character count with the closing zero, characters, closing zero;
		/// Link - 32-bit byte count with the closing zero, characters, closing zero;
		/// NullTerminated - characters and the closing zero.
		/// </summary>
		internal static byte[] GetUnicodeBytes(string value, TypeOfInputString type)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			byte[] chars = Encoding.Unicode.GetBytes(value);
			switch (type)
			{
				case TypeOfInputString.FormulaOrSST:
					writer.Write((ushort)value.Length);
					writer.Write((byte)1);
					writer.Write(chars);
					break;
				case TypeOfInputString.Description:
					writer.Write(value.Length + 1);
					writer.Write(chars);
					writer.Write((short)0);
					break;
				case TypeOfInputString.Link:
					writer.Write(chars.Length + 2);
					writer.Write(chars);
					writer.Write((short)0);
					break;
				case TypeOfInputString.NullTerminated:
					writer.Write(chars);
					writer.Write((short)0);
					break;
			}
			return stream.ToArray();
		}
	}
}
