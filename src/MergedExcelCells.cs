/*
 * Holds one merged range by its first and last row and column, built either from four 16-bit
 * values in a record or from given indexes, and renders it as an XML mergeCell element whose
 * reference is the column name followed by the row number for each corner.
 */
using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
	internal struct MergedExcelCells
	{
		private int _FirstRow;
		private int _LastRow;
		private int _FirstColumn;
		private int _LastColumn;

		/// <summary>
		/// Both constructors set this to true; a default-constructed struct leaves it false.
		/// </summary>
		private bool Merged;

		/// <summary>
		/// Constructor for Biff record data
		/// </summary>
		internal MergedExcelCells(BinaryReader reader)
		{
			try
			{
				// Each field is read as 16 bits and widened to int; rows are unsigned. Read failures
				// become ExcelDataFormatException.
				_FirstRow = reader.ReadUInt16();
				_LastRow = reader.ReadUInt16();
				_FirstColumn = reader.ReadInt16();
				_LastColumn = reader.ReadInt16();
				this.Merged = true;
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of MergedExcelCells record.", ex);
			}
		}

		/// <summary>
		/// Takes the indexes as given, with no range check.
		/// </summary>
		internal MergedExcelCells(int FirstRow, int LastRow, int FirstColumn, int LastColumn)
		{
			_FirstRow = FirstRow;
			_LastRow = LastRow;
			_FirstColumn = FirstColumn;
			_LastColumn = LastColumn;
			this.Merged = true;
		}

		public int FirstRow
		{
			get { return _FirstRow; }
			set { _FirstRow = value; }
		}
		
		public int LastRow
		{
			get { return _LastRow; }
			set { _LastRow = value; }
		}

		public int FirstColumn
		{
			get { return _FirstColumn; }
			set { _FirstColumn = value; }
		}

		public int LastColumn
		{
			get { return _LastColumn; }
			set { _LastColumn = value; }
		}

		public bool IsMergered
		{
			get { return Merged; }
			set { Merged = value; }
		}

		internal string CreateTagMergeCell()
		{
			StringBuilder sb = new StringBuilder();
			string strRef;
			// Indexes are zero-based, so each gets +1: rows 0 and 2 become 1 and 3, each written
			// after its column name, with a colon between the corners.
			strRef = ExcelColumn.ColumnIndexToName(this._FirstColumn+1);
			strRef += Convert.ToString(this._FirstRow+1);
			strRef += ":";
			strRef += ExcelColumn.ColumnIndexToName(this._LastColumn+1);
			strRef += Convert.ToString(this._LastRow+1);
			sb.Append("<mergeCell ref=\""+strRef+"\" />");
			return sb.ToString();
		}
	}
}
