/*
 * Reads a formula cell record from the record's own data: cell properties, an eight-byte cached
 * result, options, a reserved word and the formula bytes. ValidValue then decodes the cached
 * result, and for a string result it consumes following records from DataStream. Any failure is
 * rethrown as ExcelDataFormatException.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	internal struct FORMULA
	{
       	public BasicProperties	BasicProperties;
		public object			Num;
		public short			Options;
		private int				Reserved;
		private short			FormulaLen;
		public byte[]			FormulaData;

		public FORMULA(GenericBiff Biff, Stream DataStream, BiffDecrypter Decrypter)
		{
			try
			{
				// The fields come from Biff.Data, and DataStream is passed on only for reading a
				// string result.
				Stream StreamData = new MemoryStream(Biff.Data);
				BinaryReader BinReader = new BinaryReader(StreamData);

				BasicProperties	= new BasicProperties(BinReader);
				Num				= BinReader.ReadDouble();
				Options			= BinReader.ReadInt16();
				Reserved		= BinReader.ReadInt32();
				FormulaLen		= BinReader.ReadInt16();

				FormulaData = new byte[FormulaLen];
				FormulaData	= BinReader.ReadBytes(FormulaLen);

				// Num first holds the raw double and is then replaced by the decoded object: a
				// double, a string, or null.
				Num = ValidValue((double)Num, DataStream, Decrypter);
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of Formula record.", e);
			}
		}
		
		public object ValidValue(double Value, Stream DataStream, BiffDecrypter Decrypter)
		{
			object ResultValue = null;
			byte[] Bytes = BitConverter.GetBytes(Value);

			// On a little-endian machine bytes 6 and 7 are the top 16 bits, and 0xFFFF there marks
			// a non-number whose type is byte 0 and whose payload is byte 2. For example, bytes 02
			// 00 07 with FF FF at the end give "#DIV/0!". A type byte above 3 leaves the result
			// null.
			if (BitConverter.ToUInt16(Bytes, 6) == 0xFFFF)
			{
				switch (Bytes[0])
				{
					case 0 :
					{
						// A string result sits in a later record with id 0x0207. Records up to it
						// are consumed from DataStream, decrypted in step when the file has a password.
						GenericBiff gBiff = new GenericBiff(DataStream);
						if (Decrypter != null) gBiff = Decrypter.Decrypt(gBiff);
						while (gBiff.Id != (short)BIFF8Types.STRING)
						{
							gBiff = new GenericBiff(DataStream);
							if (Decrypter != null) gBiff = Decrypter.Decrypt(gBiff);
						}
						StringRecord StringRecord = new StringRecord(gBiff);
						ResultValue = StringRecord.UserString;
					}
						break;

					case 1 :
					{
						ResultValue = ErrorType.GetTypeError(Bytes[2], 0);
					}
						break;

					case 2 :
					{
						ResultValue = ErrorType.GetTypeError(Bytes[2], 1);
					}
						break;

					case 3 :
					{
						ResultValue = "";
					}
						break;
				}
			}
			else
				ResultValue = Value;
			
			return ResultValue;
		}
	}
}
