/*
 * Reads one 16-bit hash from a record's data stream, rethrowing any read failure as
 * ExcelDataFormatException.
 */
using System;
using System.IO;

namespace Docs.Excel
{
	class Password
	{
		public short hash;

		public Password(GenericBiff Biff)
		{
			try
			{
				BinaryReader reader = new BinaryReader(Biff.GetDataStream());

				hash =			reader.ReadInt16();
			}
			catch (Exception e)
			{
				throw new ExcelDataFormatException("Invalid data of ColInfo record.", e);
			}
		}
	}
}
