using System;
using System.Collections;

namespace Docs.Excel
{
	/// <summary>
	/// Turns formula text into BIFF8 RPN tokens, computes them, and turns them back into text.
	/// </summary>
	internal class FormulaParser
	{
		internal static byte[] StringToRPN(string formula, ExcelWorksheet worksheet)
		{
			throw new NotImplementedException();
		}

		internal static string RPNToString(byte[] rpn, ExcelWorkbook workbook)
		{
			throw new NotImplementedException();
		}

		internal static object Calculate(byte[] rpn, ExcelWorksheet worksheet)
		{
			throw new NotImplementedException();
		}

		internal static ArrayList FindUsedCells(byte[] rpn, BasicExcelCell cell, ExcelWorksheet worksheet)
		{
			throw new NotImplementedException();
		}

		internal static byte[] RemoveNegativeIndex(byte[] rpn)
		{
			throw new NotImplementedException();
		}

		internal static void ReplaceRef(ref byte[] rpn, int index, bool isRow, bool isInsert)
		{
			throw new NotImplementedException();
		}

		internal static byte[] ReplaceRefNToRef(int row, int column, SHRFMLA sharedFormula)
		{
			throw new NotImplementedException();
		}

		internal static byte[] GetValidRPN(int row, int column, ExcelWorksheet worksheet, SHRFMLA sharedFormula)
		{
			throw new NotImplementedException();
		}

		internal static void ReplaceAreaNToArea(ref byte[] rpn, int row, int column)
		{
			throw new NotImplementedException();
		}

		internal static bool IsRefOnMissingSpreadsheet(byte[] rpn, ExcelWorksheet worksheet)
		{
			throw new NotImplementedException();
		}
	}
}
