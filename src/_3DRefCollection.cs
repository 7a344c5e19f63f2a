using System;
using System.Collections.Generic;
namespace Docs.Excel
{
	/// <summary>
	/// Представляет список экземпляров классов SupBook и RefStructures, необходимых
	/// для организации внутренних ссылок в таблице на другие листы.
	/// </summary>
	internal class _3DRefCollection
	{
		List<Supbook> SupBookList;
		List<RefStructures> ExternSheetList;
		public _3DRefCollection()
		{
			SupBookList = new List<Supbook>();
			ExternSheetList = new List<RefStructures>();
		}
		/// <summary>
		/// Добавить экземпляр SupBook в список.Если в списке есть одинаковый, то возвращает его номер.
		/// </summary>
		/// <param name="SupBook">Экземпляр класса SupBook</param>
		public int Add(Supbook SupBook)
		{
			for (int i = 0; i < SupBookList.Count; i++)
				if (SupBookList[i].NumberOfSheets == SupBook.NumberOfSheets && SupBookList[i].OwnWorkbook == SupBook.OwnWorkbook)
					return i;
			SupBookList.Add(SupBook);
			return SupBookList.Count - 1;	
		}
		/// <summary>
		/// Добавить экземпляр RefStructures в общий список. Если в списке есть одинаковый, то возвращает его номер.
		/// </summary>
		/// <param name="RefStructure">Экземпляр класса RefStructures</param>
		public int Add(RefStructures RefStructure)
		{
			int i = 0;
			bool Condition = false;
			while (i < ExternSheetList.Count && Condition == false)
			{
				bool condition1, condition2;
				if (ExternSheetList[i].IndSupBookRec == RefStructure.IndSupBookRec && ExternSheetList[i].IndFirstSheet == RefStructure.IndFirstSheet)
					condition1 = false;
				else
					condition1 = true;
				if (ExternSheetList[i].IndLastSheet == RefStructure.IndLastSheet)
					condition2 = false;
				else
					condition2 = true;
					if (condition1 == false && condition2 == false)
						return i;


				i++;
			}
			ExternSheetList.Add(RefStructure);
			return ExternSheetList.Count - 1;

		}
		/// <summary>
		/// Добавить запись EXTERNSHEET в таблицу.
		/// </summary>
		/// <param name="ExternSheet">Запись EXTERNSHEET, из которой будут брать экземпляры RefStructures для добавления в общий список.</param>
		public void Add(ExternSheet ExternSheet)
		{
			RefStructures[] RefStructures;
			RefStructures = ExternSheet.GetREFStructures;
			for (int i = 0; i < RefStructures.Length; i++)
				ExternSheetList.Add(RefStructures[i]);
		}
		/// <summary>
		/// Заменяет все индексы XTI, которые больше заданного. 
		/// </summary>
		/// <param name="IsAdd">true, если новый лист был добавлен.</param>
		public void ReplaceIndOfSheet(Int32 Index, bool IsAdd)
		{
			// Shifts by one up or down the entries whose first sheet lies after Index, on insertion
			// also the one at Index; on removal the entries of the removed sheet get -1 (deleted).
			sbyte Operation = 0;
			if (IsAdd)
				Operation++;
			else
				Operation--;
			bool[] Shifted = new bool[SupBookList.Count];

			for (int i = 0; i < ExternSheetList.Count; i++)
			{
				RefStructures RefStruct = ExternSheetList[i];
				if (RefStruct.IndFirstSheet > Index || (IsAdd && RefStruct.IndFirstSheet == Index))
				{
					RefStruct.IndFirstSheet += Operation;
					RefStruct.IndLastSheet += Operation;
					// Struct copies are modified, so they are stored back into both lists. A
					// supbook shared by several entries is adjusted once, for the first of them.
					Supbook Book = GetSupBook(RefStruct.IndSupBookRec) ;
					if (!Shifted[RefStruct.IndSupBookRec])
						Book.NumberOfSheets += Operation;
					Shifted[RefStruct.IndSupBookRec] = true;
					SupBookList[RefStruct.IndSupBookRec] = Book;
					ExternSheetList[i] = RefStruct;

				
				}
				else if (RefStruct.IndFirstSheet == Index)
				{
					RefStruct.IndFirstSheet = RefStruct.IndLastSheet = -1;
					ExternSheetList[i] = RefStruct;
				}
			}
		}
		public bool HasSupBook(Supbook supBook)
		{
			foreach (Supbook sup in SupBookList)
			{
				if (sup.NumberOfSheets == supBook.NumberOfSheets && sup.OwnWorkbook == supBook.OwnWorkbook)
					return true;
			}
			return false;
		}
		public bool HasExternSheet(RefStructures refStruct)
		{
			foreach (RefStructures refStr in ExternSheetList)
			{
				if (refStr.IndSupBookRec == refStruct.IndSupBookRec && refStr.IndFirstSheet == refStruct.IndFirstSheet
					&& refStr.IndLastSheet == refStruct.IndLastSheet)
					return true;
			}
			return false;
		}
		 /// <exception cref="Docs.Excel.ExcelIndexException"></exception>
		public Supbook GetSupBook(Int16 Index)
		{
			// Index is 16-bit, so counts beyond short range cannot be reached here.
			if (Index < 0 || Index >= SupBookList.Count)
				throw new ExcelIndexException("Incorrect index of Supbook.");
			return SupBookList[Index];
		}
		///<exception cref="Docs.Excel.ExcelIndexException"></exception>
		public RefStructures GetExternSheet(Int16 Index)
		{
			if (Index < 0 || Index >= ExternSheetList.Count)
				throw new ExcelIndexException("Incorrect index of RefStructures.");
			return ExternSheetList[Index];
		}
		public Int16 CountOfSupBookBlock
		{
			get
			{
				// Casting to Int16 wraps silently above 32767 entries.
				return (Int16)SupBookList.Count;
			}

		}
		public Int16 CountOfExternSheetRec
		{
			get
			{
				return (Int16)ExternSheetList.Count;
			}

		}
		///<exception cref="System.OverflowException"></exception>
		public void WriteTo(WorkbookWriter writer)
		{
			// With no supbooks nothing is written, including no EXTERNSHEET.
			if (SupBookList.Count == 0)
				return;
			// Supbooks are written before the EXTERNSHEET record that refers to them by index.
			for(int i=0; i<SupBookList.Count; i++)
				SupBookList[i].WriteTo(writer);
			ExternSheet ExternSheet = new ExternSheet(ExternSheetList);
			ExternSheet.WriteTo(writer);
		}

	}
}
