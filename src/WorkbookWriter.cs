using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// Writes BIFF8 records to the workbook stream. Record headers go through NotCryptedWrite and
	/// record data through Write, so that CryptoWriter can encrypt the data alone. Space for a
	/// value known only later (the DBCell offsets of the INDEX record) is reserved with
	/// PendingWrite and filled, in the same order, with WritePended.
	/// </summary>
	internal class WorkbookWriter : BinaryWriter
	{
		/// <summary>
		/// Places reserved by PendingWrite, in the order they were reserved.
		/// </summary>
		protected Queue<Pending> pendingWrites;
		/// <summary>
		/// Encoding of characters: one byte each, as BIFF8 compressed strings hold them.
		/// </summary>
		protected Encoding encoding;

		public WorkbookWriter(Stream output) : base(output, Encoding.GetEncoding("iso-8859-1"))
		{
			pendingWrites = new Queue<Pending>();
			encoding = Encoding.GetEncoding("iso-8859-1");
		}

		public virtual void NotCryptedWrite(int value)
		{
			base.Write(value);
		}

		public virtual void NotCryptedWrite(short value)
		{
			base.Write(value);
		}

		public virtual void NotCryptedWrite(byte[] buffer)
		{
			base.Write(buffer);
		}

		public virtual void PendingWrite(int length)
		{
			pendingWrites.Enqueue(new Pending((int)BaseStream.Position, new byte[length]));
			BaseStream.Write(new byte[length], 0, length);
		}

		public virtual void WritePended(int value)
		{
			Pending pending = pendingWrites.Dequeue();

			BaseStream.Seek(pending.offset, SeekOrigin.Begin);
			base.Write(value);
			BaseStream.Seek(0, SeekOrigin.End);
		}
	}
}
