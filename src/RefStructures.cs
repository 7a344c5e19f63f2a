using System;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// This struct holds the information of reference indexes.
	/// </summary>
	internal struct RefStructures
	{
		/// <summary>
		/// Size of the struct in Excel file.
		/// </summary>
		public const int STRUCT_SIZE = 6;
		// index to the SUPBOOK record in workbook that is refered by this ref structure
		private Int16 _IndSupBookRec;
		// index to the first EXTERNSHEET record in workbook that is refered by this ref structure
		private Int16 _IndFirstSupBookSheet;
		// index to the last EXTERNSHEET record in workbook that is refered by this ref structure
		private Int16 _IndLastSupBookSheet;
		/// <summary>
		/// Constructor for Biff record data.
		/// </summary>
		public RefStructures(BinaryReader reader)
		{
			// Reads three Int16 values in field order and consumes exactly STRUCT_SIZE (6) bytes.
			// Consecutive structures can therefore be read one after another from the same reader.
			try
			{
				_IndSupBookRec = reader.ReadInt16();
				_IndFirstSupBookSheet = reader.ReadInt16();
				_IndLastSupBookSheet = reader.ReadInt16();
			}
			catch (Exception ex)
			{
				// Any read failure, including running out of data partway through, is reported as
				// ExcelDataFormatException with the original as the inner exception.
				throw new ExcelDataFormatException("Invalid data of RefStructures record.", ex);
			}
		}
		/// <summary>
		/// Constructor for data writing
		/// </summary>
		/// <param name="IndRec">index to the SUPBOOK record in workbook that is refered by this ref structure</param>
		/// <param name="FirstSheet">index to the first EXTERNSHEET record in workbook that is refered by this ref structure</param>
		/// <param name="LastSheet">index to the last EXTERNSHEET record in workbook that is refered by this ref structure</param>
		public RefStructures(Int16 IndRec, Int16 FirstSheet, Int16 LastSheet)
		{
			// The indexes are stored as given; nothing checks that the first sheet index is not
			// after the last.
			this._IndSupBookRec = IndRec;
			this._IndFirstSupBookSheet = FirstSheet;
			this._IndLastSupBookSheet = LastSheet;
		}
		/// <summary>
		/// Index to the SUPBOOK record in workbook that is refered by this ref structure.<br/>
		/// </summary>
		public Int16 IndSupBookRec
		{
			get{return _IndSupBookRec;}
			set{_IndSupBookRec = value;}
		}
		/// <summary>
		/// Index to the first EXTERNSHEET record in workbook that is refered by this ref structure.
		/// </summary>
		public Int16 IndFirstSheet
		{
			get{return _IndFirstSupBookSheet;}
			set{_IndFirstSupBookSheet = value;}
		}
		/// <summary>
		/// Index to the last EXTERNSHEET record in workbook that is refered by this ref structure.
		/// </summary>
		public Int16 IndLastSheet
		{
			get{return _IndLastSupBookSheet;}
			set{_IndLastSupBookSheet = value;}
		}
	}
}
