namespace Docs.Excel
{
	using System;
	using System.IO;

	public struct HorizontalPageBreak : IComparable<HorizontalPageBreak>
	{
		private Int32 IndOfFirstRow; // index of first row of the page break
		private Int32 IndOfFirstColumn; //index of first column affected by the page break (probably always 0)
		private Int32 IndOfLastColumn; // index of last column affected by the page break

		/// <summary>
		/// Reads three 16-bit fields in this order and widens each to Int32. Any read failure
		/// surfaces as ExcelDataFormatException.
		/// </summary>
		internal HorizontalPageBreak(BinaryReader reader)
		{
			try
			{
				this.IndOfFirstRow = reader.ReadInt16();
				this.IndOfFirstColumn = reader.ReadInt16();
				this.IndOfLastColumn = reader.ReadInt16();
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of HorizontalPageBreak struct.", ex);
			}
		}

		/// <summary>
		/// Ordering uses the row alone, so sorting puts breaks top to bottom and breaks on the same
		/// row compare equal.
		/// </summary>
		Int32 IComparable<HorizontalPageBreak>.CompareTo(HorizontalPageBreak other)
		{
			return this.IndOfFirstRow.CompareTo(other.IndOfFirstRow);
		}

		public Int32 Row
		{
			get
			{
				return this.IndOfFirstRow;
			}
			set
			{
				this.IndOfFirstRow = value;
			}
		}

		public Int32 FirstColumn
		{
			get
			{
				return this.IndOfFirstColumn;
			}
			set
			{
				this.IndOfFirstColumn = value;
			}
		}

		public Int32 LastColumn
		{
			get
			{
				return this.IndOfLastColumn;
			}
			set
			{
				this.IndOfLastColumn = value;
			}
		}
	}
}
