using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Docs.Excel
{
	/// <summary>
	/// Turns formula text into BIFF8 RPN tokens (the bytes of a FORMULA record), computes them, and
	/// turns them back into text. The text has no leading '=', uses the English function names and
	/// ';' between arguments (',' is read as well). Tokens keep the BIFF8 layout: a reference is a
	/// 16-bit row and a 16-bit column word whose bit 14 marks a relative row and bit 15 a relative
	/// column; a reference to another sheet carries the index of its EXTERNSHEET entry in
	/// ExcelWorkbook._3DRefs.
	/// </summary>
	internal class FormulaParser
	{
		private static readonly CultureInfo Invariant = new CultureInfo("en-US", false);
		/// <summary>
		/// Binary operators from the loosest to the tightest; their ptg ids come from
		/// Functions.GetOperatorID, and their text from Functions.IDOfOperators.
		/// </summary>
		private static readonly string[][] Levels = {
			new string[] { "<>", "<=", ">=", "<", ">", "=" },
			new string[] { "&" },
			new string[] { "+", "-" },
			new string[] { "*", "/" },
			new string[] { "^" } };
		/// <summary>
		/// A whole column is rows 0 to MaxRow, a whole row is columns 0 to LastColumn, as in BIFF8.
		/// </summary>
		private const int MaxRow = 0xFFFF;
		private const int MaxColumn = 0x3FFF;
		private const int LastColumn = 0xFF;

		private string formula;
		private int pos;
		private ExcelWorksheet worksheet;
		private List<byte> rpn = new List<byte>();

		#region Text to tokens
		/// <summary>
		/// Parses formula text without its '='. Unknown functions raise FormulaException, a missing
		/// operand NotFoundOperandException, a bad cell address, sheet or name AddressOfCellException.
		/// </summary>
		internal static byte[] StringToRPN(string formula, ExcelWorksheet worksheet)
		{
			FormulaParser parser = new FormulaParser();
			parser.formula = formula;
			parser.worksheet = worksheet;
			parser.Binary(0, 'V');
			parser.SkipSpaces();
			if (parser.pos < formula.Length)
				throw new FormulaException("Unexpected '" + formula[parser.pos] + "' in formula " + formula + ".");
			return parser.rpn.ToArray();
		}

		/// <summary>
		/// Each parse step returns the position of the token that gives the operand its value, so an
		/// operator can turn that token to the value class.
		/// </summary>
		private int Binary(int level, char cls)
		{
			if (level == Levels.Length)
				return Unary(cls);
			int root = Binary(level + 1, cls);
			string op;
			while ((op = ReadOperator(Levels[level])) != null)
			{
				SetValueClass(root);
				Binary(level + 1, 'V');
				root = Emit(Functions.GetOperatorID(op));
			}
			return root;
		}

		private int Unary(char cls)
		{
			SkipSpaces();
			if (pos < formula.Length && (formula[pos] == '-' || formula[pos] == '+'))
			{
				string op = "_" + formula[pos++];
				Unary('V');
				return Emit(Functions.GetOperatorID(op));
			}
			int root = Primary(cls);
			while (ReadOperator("%") != null)
			{
				SetValueClass(root);
				root = Emit(Functions.GetOperatorID("%"));
			}
			return root;
		}

		private int Primary(char cls)
		{
			SkipSpaces();
			if (pos >= formula.Length || ")],;:%*/^&=<>".IndexOf(formula[pos]) >= 0)
				throw new NotFoundOperandException("An operand is missing at position " + pos + " of formula " + formula + ".");
			char c = formula[pos];
			int start = rpn.Count;
			if (c == '"')
			{
				EmitString(ReadQuoted('"'));
				return start;
			}
			if (c == '(')
			{
				pos++;
				int inner = Binary(0, cls);
				Expect(')');
				Emit(0x15);
				return inner;
			}
			if (c == '#')
			{
				foreach (string error in Functions.ErrorList)
					if (string.Compare(formula, pos, error, 0, error.Length, true, Invariant) == 0)
					{
						pos += error.Length;
						Emit(0x1C);
						Emit(ErrorType.GetIdOfError(error));
						return start;
					}
				throw new FormulaException("Unknown error value in formula " + formula + ".");
			}
			if (c == '\'')
			{
				string sheet = ReadQuoted('\'');
				Expect('!');
				return Reference(SheetIndex(sheet), cls);
			}
			if ((char.IsDigit(c) || c == '.') && !Regex.IsMatch(formula.Substring(pos), @"^\d+:"))
				return Number();
			string word = ReadWord();
			if (word == "")
				throw new FormulaException("Unexpected '" + c + "' in formula " + formula + ".");
			if (pos < formula.Length && formula[pos] == '!')
			{
				pos++;
				return Reference(SheetIndex(word), cls);
			}
			if (pos < formula.Length && formula[pos] == '(')
				return FunctionCall(word, cls);
			if (Functions.IsBool(word))
			{
				Emit(0x1D);
				Emit((byte)(Functions.FunctionsList[34].HasName(word.ToUpper()) ? 1 : 0));
				return start;
			}
			pos -= word.Length;
			return Reference(-1, cls);
		}

		private int Number()
		{
			string text = Regex.Match(formula.Substring(pos), @"^(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?").Value;
			pos += text.Length;
			double value = double.Parse(text, NumberStyles.Float, Invariant);
			int start = Emit(value <= ushort.MaxValue && value == Math.Floor(value) ? (byte)0x1E : (byte)0x1F);
			if (rpn[start] == 0x1E)
				EmitShort((int)value);
			else
				rpn.AddRange(BitConverter.GetBytes(value));
			return start;
		}

		/// <summary>
		/// A cell, an area, a whole column span (A:C) or row span (1:3), on the formula's sheet
		/// (sheet -1, where a defined name is also accepted) or on the given sheet.
		/// </summary>
		private int Reference(int sheet, char cls)
		{
			string word = ReadWord();
			int r1, c1, r2, c2, f1, f2;
			if (Corner(word, out r1, out c1, out f1))
			{
				int start = rpn.Count;
				if (pos < formula.Length && formula[pos] == ':')
				{
					pos++;
					string second = ReadWord();
					if (!Corner(second, out r2, out c2, out f2) || (r1 < 0) != (r2 < 0) || (c1 < 0) != (c2 < 0))
						throw new AddressOfCellException("Incorrect address of cells " + word + ":" + second + ".");
					if (r1 < 0)
					{
						r1 = 0;
						r2 = MaxRow;
					}
					if (c1 < 0)
					{
						c1 = 0;
						c2 = LastColumn;
					}
					EmitReference(0x25, cls, sheet);
					EmitShort(r1);
					EmitShort(r2);
					EmitShort(c1 | f1);
					EmitShort(c2 | f2);
					return start;
				}
				if (r1 >= 0 && c1 >= 0)
				{
					EmitReference(0x24, cls, sheet);
					EmitShort(r1);
					EmitShort(c1 | f1);
					return start;
				}
			}
			int name = sheet < 0 ? worksheet.ParentWbook.defineCellNameList.GetIndex(word) : -1;
			if (name < 0)
				throw new AddressOfCellException("Incorrect address of cell or unknown name " + word + " in formula " + formula + ".");
			int at = Emit(Class(0x23, cls));
			EmitShort(name);
			EmitShort(0);
			return at;
		}

		/// <summary>
		/// Reads "$A$1", "A" or "1". Row or column is -1 where the text has none; flags are the
		/// relative bits of a BIFF8 column word (0x8000 column, 0x4000 row).
		/// </summary>
		private static bool Corner(string text, out int row, out int column, out int flags)
		{
			row = column = -1;
			Match m = Regex.Match(text, @"^(\$?)([A-Za-z]{0,3})(\$?)(\d*)$");
			flags = 0;
			if (!m.Success || (m.Groups[2].Value == "" && m.Groups[4].Value == ""))
				return false;
			if (m.Groups[2].Value != "")
			{
				column = ExcelColumn.ColumNameToIndex(m.Groups[2].Value);
				if (column > MaxColumn)
					throw new AddressOfCellException("Incorrect column of cell " + text + ".");
				flags = m.Groups[1].Value == "$" ? 0 : 0x8000;
			}
			if (m.Groups[4].Value != "")
			{
				if (!int.TryParse(m.Groups[4].Value, out row) || row < 1 || row > MaxRow + 1)
					throw new AddressOfCellException("Incorrect row of cell " + text + ".");
				row--;
				flags |= m.Groups[3].Value == "$" || (column < 0 && m.Groups[1].Value == "$") ? 0 : 0x4000;
			}
			return true;
		}

		private int FunctionCall(string name, char cls)
		{
			if (!Functions.IsFunction(name))
				throw new FormulaException("Function " + name + " is not supported.");
			Function function = Functions.GetFunction(name);
			pos++;
			int count = 0;
			SkipSpaces();
			if (pos < formula.Length && formula[pos] == ')')
				pos++;
			else
				while (true)
				{
					SkipSpaces();
					if (pos < formula.Length && ",;)".IndexOf(formula[pos]) >= 0)
						Emit(0x16);
					else
						Binary(0, count < function.ParamClass.Length ? function.ParamClass[count] : 'V');
					count++;
					SkipSpaces();
					if (pos < formula.Length && (formula[pos] == ',' || formula[pos] == ';'))
						pos++;
					else
					{
						Expect(')');
						break;
					}
				}
			if (count < function.NumOfArgMin)
				throw new NotFoundOperandException("Function " + name + " needs at least " + function.NumOfArgMin + " arguments.");
			if (count > function.NumOfArgMax)
				throw new FormulaException("Function " + name + " takes at most " + function.NumOfArgMax + " arguments.");
			char result = function.RetClass == 'V' ? 'V' : cls;
			int at = Emit(Class(function.IsFuncVar ? (byte)0x22 : (byte)0x21, result));
			if (function.IsFuncVar)
				Emit((byte)count);
			EmitShort(function.ID);
			return at;
		}

		/// <summary>
		/// Sheet names compare case-insensitively, as in spreadsheet programs.
		/// </summary>
		private int SheetIndex(string name)
		{
			string[] names = worksheet.ParentWbook.Worksheets.Names;
			for (int i = 0; i < names.Length; i++)
				if (string.Compare(names[i], name, true, Invariant) == 0)
					return i;
			throw new AddressOfCellException("Worksheet " + name + " is not found.");
		}

		/// <summary>
		/// Index of the EXTERNSHEET entry for a sheet of this workbook, adding the own-workbook SUPBOOK
		/// and the entry when they are missing.
		/// </summary>
		private static short ExternSheetIndex(ExcelWorkbook workbook, int sheet)
		{
			_3DRefCollection refs = workbook._3DRefs;
			short supbook = -1;
			for (short i = 0; i < refs.CountOfSupBookBlock && supbook < 0; i++)
				if (refs.GetSupBook(i).OwnWorkbook == Supbook.OWN_WORKBOOK)
					supbook = i;
			if (supbook < 0)
				supbook = (short)refs.Add(new Supbook(workbook.Worksheets.Count));
			return (short)refs.Add(new RefStructures(supbook, (short)sheet, (short)sheet));
		}

		private void EmitReference(byte ptg, char cls, int sheet)
		{
			if (sheet < 0)
				Emit(Class(ptg, cls));
			else
			{
				Emit(Class((byte)(ptg + 0x16), cls));
				EmitShort(ExternSheetIndex(worksheet.ParentWbook, sheet));
			}
		}

		private void EmitString(string text)
		{
			if (text.Length > 255)
				throw new FormulaException("Text in a formula is longer than 255 characters.");
			bool wide = false;
			foreach (char c in text)
				wide |= c > 0xFF;
			Emit(0x17);
			Emit((byte)text.Length);
			Emit((byte)(wide ? 1 : 0));
			foreach (char c in text)
			{
				Emit((byte)c);
				if (wide)
					Emit((byte)(c >> 8));
			}
		}

		/// <summary>
		/// Class 'R' keeps the reference id (0x2n), 'V' gives 0x4n, 'A' 0x6n.
		/// </summary>
		private static byte Class(byte ptg, char cls)
		{
			return (byte)(cls == 'V' ? ptg + 0x20 : cls == 'A' ? ptg + 0x40 : ptg);
		}

		private void SetValueClass(int at)
		{
			if (rpn[at] >= 0x20)
				rpn[at] = (byte)((rpn[at] & 0x9F) | 0x40);
		}

		private int Emit(byte value)
		{
			rpn.Add(value);
			return rpn.Count - 1;
		}

		private void EmitShort(int value)
		{
			rpn.Add((byte)value);
			rpn.Add((byte)(value >> 8));
		}

		private void SkipSpaces()
		{
			while (pos < formula.Length && char.IsWhiteSpace(formula[pos]))
				pos++;
		}

		private string ReadOperator(params string[] operators)
		{
			SkipSpaces();
			foreach (string op in operators)
				if (string.CompareOrdinal(formula, pos, op, 0, op.Length) == 0)
				{
					pos += op.Length;
					return op;
				}
			return null;
		}

		private void Expect(char c)
		{
			SkipSpaces();
			if (pos >= formula.Length || formula[pos] != c)
				throw new FormulaException("'" + c + "' is expected at position " + pos + " of formula " + formula + ".");
			pos++;
		}

		private string ReadWord()
		{
			SkipSpaces();
			int start = pos;
			while (pos < formula.Length && (char.IsLetterOrDigit(formula[pos]) || "_.$\\".IndexOf(formula[pos]) >= 0))
				pos++;
			return formula.Substring(start, pos - start);
		}

		/// <summary>
		/// Reads text between quotes, where a doubled quote stands for one.
		/// </summary>
		private string ReadQuoted(char quote)
		{
			StringBuilder text = new StringBuilder();
			for (pos++; pos < formula.Length; pos++)
			{
				if (formula[pos] == quote)
				{
					if (pos + 1 < formula.Length && formula[pos + 1] == quote)
						pos++;
					else
					{
						pos++;
						return text.ToString();
					}
				}
				text.Append(formula[pos]);
			}
			throw new FormulaException("Closing " + quote + " is missing in formula " + formula + ".");
		}
		#endregion

		#region Tokens to text
		/// <summary>
		/// Formula text without '='. A reference that was removed shows as #REF!.
		/// </summary>
		internal static string RPNToString(byte[] rpn, ExcelWorkbook workbook)
		{
			Stack<string> stack = new Stack<string>();
			foreach (int pos in Tokens(rpn, true))
			{
				byte ptg = Base(rpn[pos]);
				if (ptg >= 0x03 && ptg <= 0x0E)
				{
					string right = stack.Pop();
					stack.Push(stack.Pop() + Functions.IDOfOperators[ptg] + right);
					continue;
				}
				switch (ptg)
				{
					case 0x12: stack.Push("+" + stack.Pop()); break;
					case 0x13: stack.Push("-" + stack.Pop()); break;
					case 0x14: stack.Push(stack.Pop() + "%"); break;
					case 0x15: stack.Push("(" + stack.Pop() + ")"); break;
					case 0x16: stack.Push(""); break;
					case 0x17: stack.Push("\"" + ReadString(rpn, pos).Replace("\"", "\"\"") + "\""); break;
					case 0x19:
						if ((rpn[pos + 1] & 0x10) != 0)
							stack.Push("SUM(" + stack.Pop() + ")");
						break;
					case 0x1C: stack.Push(ErrorType.GetTypeError(rpn[pos + 1], 1)); break;
					case 0x1D: stack.Push(rpn[pos + 1] != 0 ? "TRUE" : "FALSE"); break;
					case 0x1E: stack.Push(BitConverter.ToUInt16(rpn, pos + 1).ToString(Invariant)); break;
					case 0x1F: stack.Push(BitConverter.ToDouble(rpn, pos + 1).ToString(Invariant)); break;
					case 0x21:
					case 0x22:
						Function function = Functions.GetFunction((short)(BitConverter.ToUInt16(rpn, pos + (ptg == 0x21 ? 1 : 2)) & 0x7FFF));
						string[] args = new string[ptg == 0x21 ? function.NumOfArgMin : rpn[pos + 1] & 0x7F];
						for (int i = args.Length - 1; i >= 0; i--)
							args[i] = stack.Pop();
						stack.Push(function.Name + "(" + string.Join(";", args) + ")");
						break;
					case 0x23: stack.Push(workbook.defineCellNameList.GetCellName(BitConverter.ToUInt16(rpn, pos + 1)).name); break;
					case 0x24:
					case 0x25:
					case 0x3A:
					case 0x3B: stack.Push(ReferenceText(rpn, pos, workbook)); break;
					case 0x2A:
					case 0x2B:
					case 0x3C:
					case 0x3D: stack.Push("#REF!"); break;
					case 0x26:
					case 0x27:
					case 0x28:
					case 0x29: break;
					default: throw new FormulaException("Formula token 0x" + rpn[pos].ToString("X2") + " is not supported.");
				}
			}
			if (stack.Count != 1)
				throw new FormulaException("Formula tokens do not make one expression.");
			return stack.Pop();
		}

		private static string ReferenceText(byte[] rpn, int pos, ExcelWorkbook workbook)
		{
			byte ptg = Base(rpn[pos]);
			string sheet = "";
			int at = pos + 1;
			if (ptg > 0x30)
			{
				sheet = workbook.Worksheets[workbook._3DRefs.GetExternSheet(BitConverter.ToInt16(rpn, at)).IndFirstSheet].Name;
				if (!Regex.IsMatch(sheet, @"^[\p{L}_][\p{L}\d_.]*$"))
					sheet = "'" + sheet.Replace("'", "''") + "'";
				sheet += "!";
				at += 2;
				ptg -= 0x16;
			}
			if (ptg == 0x24)
				return sheet + ColumnText(U16(rpn, at + 2)) + RowText(U16(rpn, at), U16(rpn, at + 2));
			int r1 = U16(rpn, at), r2 = U16(rpn, at + 2), c1 = U16(rpn, at + 4), c2 = U16(rpn, at + 6);
			if (r1 == 0 && r2 == MaxRow)
				return sheet + ColumnText(c1) + ":" + ColumnText(c2);
			if ((c1 & MaxColumn) == 0 && (c2 & MaxColumn) == LastColumn)
				return sheet + RowText(r1, c1) + ":" + RowText(r2, c2);
			return sheet + ColumnText(c1) + RowText(r1, c1) + ":" + ColumnText(c2) + RowText(r2, c2);
		}

		private static string ColumnText(int column)
		{
			return ((column & 0x8000) == 0 ? "$" : "") + ExcelColumn.ColumnIndexToName((column & MaxColumn) + 1);
		}

		private static string RowText(int row, int column)
		{
			return ((column & 0x4000) == 0 ? "$" : "") + (row + 1).ToString(Invariant);
		}

		private static string ReadString(byte[] rpn, int pos)
		{
			int length = rpn[pos + 1];
			if ((rpn[pos + 2] & 1) == 1)
				return Encoding.Unicode.GetString(rpn, pos + 3, length * 2);
			char[] text = new char[length];
			for (int i = 0; i < length; i++)
				text[i] = (char)rpn[pos + 3 + i];
			return new string(text);
		}
		#endregion

		#region Calculation
		/// <summary>
		/// Computes the tokens for a cell of the worksheet. Numbers come back as double, truth values
		/// as bool, errors as their text (#DIV/0! ...). Functions get their arguments last first with
		/// areas spread out and truth values as "true"/"false", as the function classes expect; their
		/// own exceptions reach the caller.
		/// </summary>
		internal static object Calculate(byte[] rpn, ExcelWorksheet worksheet)
		{
			Stack<object> stack = new Stack<object>();
			foreach (int pos in Tokens(rpn, true))
			{
				byte ptg = Base(rpn[pos]);
				if (ptg >= 0x03 && ptg <= 0x0E)
				{
					object right = stack.Pop();
					stack.Push(Operate(ptg, stack.Pop(), right));
					continue;
				}
				ExcelWorksheet sheet;
				int r1, r2, c1, c2;
				switch (ptg)
				{
					case 0x12:
					case 0x13:
					case 0x14:
						object value = Number(stack.Pop());
						if (value is double)
							value = ptg == 0x12 ? value : ptg == 0x13 ? -(double)value : (double)value / 100;
						stack.Push(value);
						break;
					case 0x15:
					case 0x26:
					case 0x27:
					case 0x28:
					case 0x29: break;
					case 0x16: stack.Push(null); break;
					case 0x17: stack.Push(ReadString(rpn, pos)); break;
					case 0x19:
						if ((rpn[pos + 1] & 0x10) != 0)
							stack.Push(Call(4, 1, stack));
						break;
					case 0x1C: stack.Push(ErrorType.GetTypeError(rpn[pos + 1], 1)); break;
					case 0x1D: stack.Push(rpn[pos + 1] != 0); break;
					case 0x1E: stack.Push((double)BitConverter.ToUInt16(rpn, pos + 1)); break;
					case 0x1F: stack.Push(BitConverter.ToDouble(rpn, pos + 1)); break;
					case 0x21:
						short id = BitConverter.ToInt16(rpn, pos + 1);
						if (!Functions.FunctionsList.ContainsKey(id))
							throw new IdOfFunctionException("Function Id = " + id + " is not supported.");
						stack.Push(Call(id, Functions.FunctionsList[id].NumOfArgMin, stack));
						break;
					case 0x22: stack.Push(Call(BitConverter.ToUInt16(rpn, pos + 2) & 0x7FFF, rpn[pos + 1] & 0x7F, stack)); break;
					case 0x2A:
					case 0x2B:
					case 0x3C:
					case 0x3D: stack.Push("#REF!"); break;
					default:
						if (!Area(rpn, pos, worksheet, out sheet, out r1, out r2, out c1, out c2))
							throw new FormulaException("Formula token 0x" + rpn[pos].ToString("X2") + " is not supported.");
						if (r1 == r2 && c1 == c2)
							stack.Push(CellValue(sheet.Rows[r1][c1]));
						else
							stack.Push(AreaValues(sheet, r1, r2, c1, c2));
						break;
				}
			}
			if (stack.Count != 1)
				throw new FormulaException("Formula tokens do not make one expression.");
			object result = Scalar(stack.Pop());
			return result == null ? 0.0 : result;
		}

		private static object Call(int id, int count, Stack<object> stack)
		{
			List<object> values = new List<object>();
			for (int i = 0; i < count; i++)
			{
				object arg = stack.Pop();
				_2DRef area = arg as _2DRef;
				if (area == null)
					values.Add(arg is bool ? ((bool)arg ? "true" : "false") : arg);
				else
					for (int k = area.Count - 1; k >= 0; k--)
						values.Add(area[k] is bool ? ((bool)area[k] ? "true" : "false") : area[k]);
			}
			object result = Functions.Calculate((short)id, values.ToArray());
			if (result is string && ((string)result == "true" || (string)result == "false"))
				return (string)result == "true";
			if (result is char)
				return result.ToString();
			return Checked(Scalar(result));
		}

		private static object Operate(byte ptg, object left, object right)
		{
			left = Scalar(left);
			right = Scalar(right);
			foreach (object value in new object[] { left, right })
				if (value is string && Functions.IsError((string)value))
					return value;
			if (ptg == 0x08)
				return Text(left) + Text(right);
			if (ptg >= 0x09)
			{
				if (left == null)
					left = right is string ? "" : right is bool ? (object)false : 0.0;
				if (right == null)
					right = left is string ? "" : left is bool ? (object)false : 0.0;
				int rank = Rank(left) - Rank(right);
				if (rank == 0)
					rank = left is string ? string.Compare((string)left, (string)right, true, Invariant) : ((IComparable)left).CompareTo(right);
				switch (ptg)
				{
					case 0x09: return rank < 0;
					case 0x0A: return rank <= 0;
					case 0x0B: return rank == 0;
					case 0x0C: return rank >= 0;
					case 0x0D: return rank > 0;
					default: return rank != 0;
				}
			}
			left = Number(left);
			right = Number(right);
			if (!(left is double))
				return left;
			if (!(right is double))
				return right;
			double a = (double)left, b = (double)right;
			switch (ptg)
			{
				case 0x03: return Checked(a + b);
				case 0x04: return Checked(a - b);
				case 0x05: return Checked(a * b);
				case 0x06: return b == 0 ? "#DIV/0!" : Checked(a / b);
				default: return Checked(Math.Pow(a, b));
			}
		}

		/// <summary>
		/// Numbers rank below text, text below truth values, as spreadsheets compare them.
		/// </summary>
		private static int Rank(object value)
		{
			return value is double ? 0 : value is bool ? 2 : 1;
		}

		/// <summary>
		/// An area used as one value gives its first cell; numbers of any type become double.
		/// </summary>
		private static object Scalar(object value)
		{
			if (value is _2DRef)
				value = ((_2DRef)value).Count > 0 ? ((_2DRef)value)[0] : null;
			if (value == null || value is string || value is bool || value is double)
				return value;
			return Convert.ToDouble(value, Invariant);
		}

		private static object Checked(object value)
		{
			if (value is double && (double.IsNaN((double)value) || double.IsInfinity((double)value)))
				return "#NUM!";
			return value;
		}

		/// <summary>
		/// The value as a number, an error text kept, or #VALUE! for text that is no number.
		/// </summary>
		private static object Number(object value)
		{
			value = Scalar(value);
			if (value == null || value is double)
				return value == null ? 0.0 : value;
			if (value is bool)
				return (bool)value ? 1.0 : 0.0;
			string text = (string)value;
			double number;
			if (text == "")
				return 0.0;
			if (Functions.IsError(text))
				return text;
			if (double.TryParse(text, NumberStyles.Any, Invariant, out number))
				return number;
			return "#VALUE!";
		}

		private static string Text(object value)
		{
			value = Scalar(value);
			if (value is bool)
				return (bool)value ? "TRUE" : "FALSE";
			return Convert.ToString(value, Invariant);
		}

		/// <summary>
		/// Null for an empty cell, so that it counts as 0 or "" where used.
		/// </summary>
		private static object CellValue(BasicExcelCell cell)
		{
			if (cell.CellType == TypeOfCells.Blank)
				return null;
			if (cell._Value == null && cell.CellType == TypeOfCells.LabelSST)
				return cell._RichString.ToString();
			return cell._Value;
		}

		/// <summary>
		/// Values of the cells of an area that are not empty, row by row, as functions over an area
		/// skip empty cells.
		/// </summary>
		private static _2DRef AreaValues(ExcelWorksheet sheet, int r1, int r2, int c1, int c2)
		{
			List<object> values = new List<object>();
			foreach (BasicExcelCell cell in ExistingCells(sheet, r1, r2, c1, c2))
				if (CellValue(cell) != null)
					values.Add(CellValue(cell));
			_2DRef area = new _2DRef(values.Count);
			for (int i = 0; i < values.Count; i++)
				area[i] = values[i];
			return area;
		}

		private static List<BasicExcelCell> ExistingCells(ExcelWorksheet sheet, int r1, int r2, int c1, int c2)
		{
			List<BasicExcelCell> cells = new List<BasicExcelCell>();
			foreach (ExcelRow row in sheet.Rows.GetRows())
				if (row.RowIndex >= r1 && row.RowIndex <= r2)
					foreach (BasicExcelCell cell in row.GetCells())
						if (cell._CellIndex.ColumnIndex >= c1 && cell._CellIndex.ColumnIndex <= c2)
							cells.Add(cell);
			return cells;
		}

		/// <summary>
		/// Sheet, rows and columns of a reference, area or defined name token; false for other tokens.
		/// </summary>
		private static bool Area(byte[] rpn, int pos, ExcelWorksheet worksheet, out ExcelWorksheet sheet, out int r1, out int r2, out int c1, out int c2)
		{
			ExcelWorkbook workbook = worksheet.ParentWbook;
			byte ptg = Base(rpn[pos]);
			int at = pos + 1;
			sheet = worksheet;
			r1 = r2 = c1 = c2 = 0;
			if (ptg == 0x23)
			{
				CellName name = workbook.defineCellNameList.GetCellName(BitConverter.ToUInt16(rpn, at));
				sheet = workbook.Worksheets[name.topLeft.WsheetIndex];
				r1 = name.topLeft.RowIndex;
				r2 = name.bottomRight.RowIndex;
				c1 = name.topLeft.ColumnIndex;
				c2 = name.bottomRight.ColumnIndex;
				return true;
			}
			if (ptg == 0x3A || ptg == 0x3B)
			{
				sheet = workbook.Worksheets[workbook._3DRefs.GetExternSheet(BitConverter.ToInt16(rpn, at)).IndFirstSheet];
				at += 2;
				ptg -= 0x16;
			}
			if (ptg == 0x24)
			{
				r1 = r2 = U16(rpn, at);
				c1 = c2 = U16(rpn, at + 2) & MaxColumn;
				return true;
			}
			if (ptg != 0x25)
				return false;
			r1 = U16(rpn, at);
			r2 = U16(rpn, at + 2);
			c1 = U16(rpn, at + 4) & MaxColumn;
			c2 = U16(rpn, at + 6) & MaxColumn;
			return true;
		}

		/// <summary>
		/// The cells the formula reads. An area is taken cell by cell; a whole column or row only
		/// with the cells it has, and for a whole column the formula cell is bound to the column, so
		/// cells made there later join it (see the BasicExcelCell constructors).
		/// </summary>
		internal static ArrayList FindUsedCells(byte[] rpn, BasicExcelCell cell, ExcelWorksheet worksheet)
		{
			ArrayList cells = new ArrayList();
			ExcelWorksheet sheet;
			int r1, r2, c1, c2;
			foreach (int pos in Tokens(rpn, true))
			{
				if (!Area(rpn, pos, worksheet, out sheet, out r1, out r2, out c1, out c2))
					continue;
				bool wholeColumn = r1 == 0 && r2 == MaxRow;
				if (wholeColumn)
					for (int c = c1; c <= c2; c++)
						if (!sheet.ColumnWidths[c].UsedInCell.Contains(cell))
							sheet.ColumnWidths[c].UsedInCell.Add(cell);
				if (wholeColumn || (c1 == 0 && c2 == LastColumn))
					cells.AddRange(ExistingCells(sheet, r1, r2, c1, c2));
				else
					for (int r = r1; r <= r2; r++)
						for (int c = c1; c <= c2; c++)
							cells.Add(sheet.Rows[r][c]);
			}
			return cells;
		}
		#endregion

		#region Reference rewriting
		/// <summary>
		/// Shifts the references of a formula on its own sheet when a row (isRow) or a column is
		/// inserted or removed at index. A reference to the removed row or column becomes an error
		/// token (#REF!) holding index -1; areas grow and shrink, whole rows and columns stay.
		/// </summary>
		internal static void ReplaceRef(ref byte[] rpn, int index, bool isRow, bool isInsert)
		{
			foreach (int pos in Tokens(rpn, false))
			{
				byte ptg = Base(rpn[pos]);
				if (ptg != 0x24 && ptg != 0x25)
					continue;
				bool area = ptg == 0x25;
				int at = pos + (isRow ? 1 : area ? 5 : 3);
				int mask = isRow ? MaxRow : MaxColumn;
				int first = U16(rpn, at) & mask;
				int last = area ? U16(rpn, at + 2) & mask : first;
				if (area && first == 0 && last == (isRow ? MaxRow : LastColumn))
					continue;
				bool removed = !isInsert && first == index && last == index;
				if (isInsert)
				{
					if (first >= index)
						first++;
					if (last >= index)
						last++;
				}
				else
				{
					if (first > index)
						first--;
					if (last >= index)
						last--;
				}
				if (removed || last > mask)
				{
					rpn[pos] += 6;
					for (int i = pos + 1; i < pos + Size(rpn, pos); i++)
						rpn[i] = 0xFF;
					continue;
				}
				int keep = isRow ? 0 : 0xC000;
				Write16(rpn, at, (U16(rpn, at) & keep) | first);
				if (area)
					Write16(rpn, at + 2, (U16(rpn, at + 2) & keep) | last);
			}
		}

		/// <summary>
		/// Clears the index -1 that ReplaceRef leaves in the error tokens of removed references, as
		/// BIFF8 has those bytes unused, before the tokens are written to a FORMULA record.
		/// </summary>
		internal static byte[] RemoveNegativeIndex(byte[] rpn)
		{
			foreach (int pos in Tokens(rpn, false))
				if (Base(rpn[pos]) == 0x2A || Base(rpn[pos]) == 0x2B)
					for (int i = pos + 1; i < pos + Size(rpn, pos); i++)
						rpn[i] = 0;
			return rpn;
		}

		/// <summary>
		/// Tokens of a cell of an XLS shared formula: the SHRFMLA tokens with their ptgRefN/ptgAreaN
		/// (and relative 3D references) turned into plain references for this row and column.
		/// </summary>
		internal static byte[] ReplaceRefNToRef(int row, int column, SHRFMLA sharedFormula)
		{
			return Relocate(sharedFormula.Data, row, column, true, true);
		}

		/// <summary>
		/// Tokens of a cell of an XLSX shared formula, which lies row and column cells away from the
		/// cell whose text gave the SHRFMLA tokens: relative references move by as much.
		/// </summary>
		internal static byte[] GetValidRPN(int row, int column, ExcelWorksheet worksheet, SHRFMLA sharedFormula)
		{
			return Relocate(sharedFormula.RPN, row, column, false, true);
		}

		/// <summary>
		/// Turns any ptgRefN/ptgAreaN left in the tokens of the cell at row and column into plain
		/// references.
		/// </summary>
		internal static void ReplaceAreaNToArea(ref byte[] rpn, int row, int column)
		{
			if (rpn != null)
				rpn = Relocate(rpn, row, column, true, false);
		}

		/// <summary>
		/// Copy of the tokens with relative rows and columns moved. With offsets (ptgRefN, ptgAreaN)
		/// the stored values are signed offsets from row and column, the column one in 8 bits, and
		/// the N forms become plain references; otherwise row and column are added to references.
		/// </summary>
		private static byte[] Relocate(byte[] source, int row, int column, bool offsets, bool threeD)
		{
			byte[] rpn = (byte[])source.Clone();
			foreach (int pos in Tokens(rpn, false))
			{
				byte ptg = Base(rpn[pos]);
				bool area = ptg == 0x25 || ptg == 0x2D || ptg == 0x3B;
				int at = pos + (ptg > 0x30 ? 3 : 1);
				if (!(ptg == 0x2C || ptg == 0x2D || (threeD && (ptg == 0x3A || ptg == 0x3B)) || (!offsets && (ptg == 0x24 || ptg == 0x25))))
					continue;
				for (int k = 0; k < (area ? 2 : 1); k++)
				{
					int r = at + 2 * k, c = at + (area ? 4 : 2) + 2 * k;
					int col = U16(rpn, c);
					if ((col & 0x4000) != 0)
						Write16(rpn, r, (offsets ? BitConverter.ToInt16(rpn, r) : U16(rpn, r)) + row);
					if ((col & 0x8000) != 0)
						Write16(rpn, c, (col & 0xC000) | (offsets ? ((sbyte)(col & 0xFF) + column) & LastColumn : ((col & MaxColumn) + column) & MaxColumn));
				}
				if (ptg == 0x2C || ptg == 0x2D)
					rpn[pos] -= 8;
			}
			return rpn;
		}

		/// <summary>
		/// True when a 3D reference points at a sheet the workbook does not have (left out on reading,
		/// removed, or in another workbook).
		/// </summary>
		internal static bool IsRefOnMissingSpreadsheet(byte[] rpn, ExcelWorksheet worksheet)
		{
			_3DRefCollection refs = worksheet.ParentWbook._3DRefs;
			foreach (int pos in Tokens(rpn, false))
			{
				byte ptg = Base(rpn[pos]);
				if (ptg < 0x3A || ptg > 0x3D)
					continue;
				short index = BitConverter.ToInt16(rpn, pos + 1);
				if (index < 0 || index >= refs.CountOfExternSheetRec)
					return true;
				RefStructures sheets = refs.GetExternSheet(index);
				if (sheets.IndSupBookRec < 0 || sheets.IndSupBookRec >= refs.CountOfSupBookBlock
					|| refs.GetSupBook(sheets.IndSupBookRec).OwnWorkbook != Supbook.OWN_WORKBOOK
					|| sheets.IndFirstSheet < 0 || sheets.IndLastSheet >= worksheet.ParentWbook.Worksheets.Count)
					return true;
			}
			return false;
		}
		#endregion

		#region Token walking
		/// <summary>
		/// Token id with its class bits set to the reference class, so 0x44 and 0x64 read as 0x24.
		/// </summary>
		private static byte Base(byte ptg)
		{
			return ptg < 0x20 ? ptg : (byte)((ptg & 0x1F) | 0x20);
		}

		private static int U16(byte[] rpn, int at)
		{
			return BitConverter.ToUInt16(rpn, at);
		}

		private static void Write16(byte[] rpn, int at, int value)
		{
			rpn[at] = (byte)value;
			rpn[at + 1] = (byte)(value >> 8);
		}

		/// <summary>
		/// Bytes of the token at pos, or -1 for a token not known here.
		/// </summary>
		private static int Size(byte[] rpn, int pos)
		{
			byte ptg = Base(rpn[pos]);
			if (ptg >= 0x03 && ptg <= 0x16)
				return 1;
			if ((ptg == 0x17 || ptg == 0x19) && pos + 3 > rpn.Length)
				return -1;
			switch (ptg)
			{
				case 0x01:
				case 0x02: return 5;
				case 0x17: return 3 + rpn[pos + 1] * ((rpn[pos + 2] & 1) + 1);
				case 0x19: return (rpn[pos + 1] & 0x04) != 0 ? 6 + 2 * U16(rpn, pos + 2) : 4;
				case 0x1C:
				case 0x1D: return 2;
				case 0x1E:
				case 0x21:
				case 0x29: return 3;
				case 0x22: return 4;
				case 0x20: return 8;
				case 0x1F:
				case 0x25:
				case 0x2B:
				case 0x2D: return 9;
				case 0x23:
				case 0x24:
				case 0x2A:
				case 0x2C: return 5;
				case 0x26:
				case 0x27:
				case 0x28:
				case 0x39:
				case 0x3A:
				case 0x3C: return 7;
				case 0x3B:
				case 0x3D: return 11;
				default: return -1;
			}
		}

		/// <summary>
		/// Positions of the tokens. Strict walking stops with FormulaException at a token not known
		/// here; the other stops there quietly.
		/// </summary>
		private static List<int> Tokens(byte[] rpn, bool strict)
		{
			List<int> positions = new List<int>();
			for (int pos = 0; rpn != null && pos < rpn.Length; )
			{
				int size = Size(rpn, pos);
				if (size < 0 || pos + size > rpn.Length)
				{
					if (strict)
						throw new FormulaException("Formula token 0x" + rpn[pos].ToString("X2") + " is not supported.");
					break;
				}
				positions.Add(pos);
				pos += size;
			}
			if (strict && rpn == null)
				throw new FormulaException("The formula has no tokens.");
			return positions;
		}
		#endregion
	}
}
