/*
 * Keeps a sheet's merged cell ranges. They are read from a binary record (an Int16 count, then
 * that many entries) or added one at a time with duplicates skipped. They are written back as a
 * length-prefixed block of four Int16 bounds per range.
 */
using System;
using System.IO;
namespace Docs.Excel
{
	internal class MergeredExcelCellsCollection
	{
		/// <summary>
		/// Holds the count as read or added. Count and WriteTo use it rather than
		/// MergedCells.Count, so every entry must go through AddMERGEDCELLS.
		/// </summary>
		private Int16 Num;
		private System.Collections.Generic.List<MergedExcelCells> MergedCells;
		public MergeredExcelCellsCollection(GenericBiff Biff)
		{
			
			try
			{
				MergedCells = new System.Collections.Generic.List<MergedExcelCells>();
				Stream DataStream = new MemoryStream(Biff.Data);
				BinaryReader BinRead = new BinaryReader(DataStream);
				Num = BinRead.ReadInt16();
				for(int i=0; i< Num; i++)
				MergedCells.Add(new MergedExcelCells(BinRead));
			}
			catch (Exception ex)
			{
				throw new ExcelDataFormatException("Invalid data of MergedCells record.", ex);
			}
		}
		public MergeredExcelCellsCollection()
		{
			Num = 0;
			MergedCells = new System.Collections.Generic.List<MergedExcelCells>();
		}
		public MergedExcelCells this[int Index]
		{
			get
			{
				return MergedCells[Index];
			}
		}
		public void AddMERGEDCELLS(MergedExcelCells MegeredCell)
		{
			
			// A range equal by Equals to one already stored is dropped, and Num is left unchanged.
			bool OK = true;
			foreach(MergedExcelCells Cell in MergedCells)
				if (Cell.Equals(MegeredCell))
					OK = false;
			if (OK)
			{
				MergedCells.Add(MegeredCell);
				Num++;
			}
		}
		public int Count
		{
			get
			{
				return Num;
			}
		}
		///<exception cref="System.OverflowException"></exception>
		public void WriteTo(WorkbookWriter writer)
		{
			writer.NotCryptedWrite((Int16)0xE5);
			// The length is two bytes of count plus eight bytes per range, so 2 ranges give 18.
			writer.NotCryptedWrite((Int16)(2+Num*8));
			writer.Write(Num);
			foreach (MergedExcelCells Cell in MergedCells)
			{
				writer.Write((Int16)Cell.FirstRow);
				writer.Write((Int16)Cell.LastRow);
				writer.Write((Int16)Cell.FirstColumn);
				writer.Write((Int16)Cell.LastColumn);
			}
		}
	}
}
