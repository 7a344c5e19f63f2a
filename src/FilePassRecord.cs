using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// The FILEPASS record of a workbook encrypted with RC4: encryption type 1, version 1.1, the
	/// salt, and the encrypted verifier with its encrypted MD5 hash. The record itself is never
	/// encrypted.
	/// </summary>
	internal class FilePassRecord
	{
		private const int SIZE_OF_FIELD = 16;

		public byte[] salt;
		public byte[] encryptedVerifier;
		public byte[] encryptedVerifierHash;

		public FilePassRecord()
		{
		}

		public FilePassRecord(GenericBiff Biff)
		{
			BinaryReader reader = new BinaryReader(Biff.GetDataStream());
			reader.ReadBytes(6);
			salt = reader.ReadBytes(SIZE_OF_FIELD);
			encryptedVerifier = reader.ReadBytes(SIZE_OF_FIELD);
			encryptedVerifierHash = reader.ReadBytes(SIZE_OF_FIELD);
		}

		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((short)0x002F);
			writer.NotCryptedWrite((short)(6 + 3 * SIZE_OF_FIELD));
			writer.NotCryptedWrite((short)1);
			writer.NotCryptedWrite((short)1);
			writer.NotCryptedWrite((short)1);
			writer.NotCryptedWrite(salt);
			writer.NotCryptedWrite(encryptedVerifier);
			writer.NotCryptedWrite(encryptedVerifierHash);
		}
	}
}
