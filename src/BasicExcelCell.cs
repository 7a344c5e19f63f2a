/*
 * Represents one worksheet cell and moves it between four forms: the XML "c" element, typed values
 * set in code, formatted display text and binary records. Values come in through the XML
 * constructor, the Value setter or ParseValue, which sort them into number, boolean, label, blank
 * or formula. Formula text is turned into RPN bytes, linked through FindConnection to the cells it
 * reads, checked for mutual references and then calculated. Each cell keeps two lists, UsingCells
 * for the cells its formula reads and UsedInCells for the cells that read it, and these are
 * mirrored across cells so that a changed value can recount its dependents. ValueWithFormat uses
 * GetCorrectFormat to pick a format section and GetFormatType to send the number to String.Format,
 * the fraction helper or DateToString, while WriteTo and CreateTagCell write the cell out.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Xml;

namespace Docs.Excel
{
	internal class BasicExcelCell
    {
        /// <summary>
        /// Holds a zero-based row and column plus the worksheet number. CreateTagCell adds 1 to the
        /// row and column to build the "r" reference, and the workbook lookups in this class index
        /// worksheets, rows and columns by these three numbers.
        /// </summary>
        internal ExcelCellAddress _CellIndex;
        internal ExcelWorksheet ParentWsheet;
        /// <summary>
        /// Holds a double for numbers, a bool for booleans, text for labels and error codes, and
        /// the last loaded or calculated result for formulas. The Value getter may return it as a
        /// DateTime when the format is a date format.
        /// </summary>
        internal object _Value;
        /// <summary>
        /// Kept in step with _Value by the RichString setter, which copies the rich text's plain
        /// text into _Value.
        /// </summary>
        internal RichTextString _RichString;
        internal BasicExcelCellStyle _CellStyle;
        /// <summary>
        /// The merged range this cell belongs to. IsMerged, IsTopLeftCell and FormulaString read
        /// it.
        /// </summary>
        internal MergedExcelCells MergedCells;
        private TypeOfCells _CellType;
        private ExcelCellHyperlink _Hyperlink;
        /// <summary>
        /// Formula text with a leading '='. A cell whose shared "f" element has no text of its own
        /// gets nothing here.
        /// </summary>
        internal string _FormulaString;
        /// <summary>
        /// The formula as bytes built by FormulaParser.StringToRPN. It stays null until a formula
        /// is parsed, and WriteTo and CreateTagCell read it for Formula cells.
        /// </summary>
        internal byte[] _RPN;
        /// <summary>
        /// UsingCells lists the cells this cell's formula reads, and UsedInCells lists the cells
        /// whose formulas read this one. When a cell X enters this cell's UsingCells, this cell is
        /// added to X's UsedInCells, so each link is recorded on both sides.
        /// </summary>
        private List<BasicExcelCell> UsingCells;
        private ArrayList UsedInCells;
        /// <summary>
        /// The index written for LabelSST and Hyperlink cells, both in the binary record and in the
        /// XML "v". This class only reads it.
        /// </summary>
        internal int IndSst;

        /// <summary>
        /// Builds a cell on the worksheet's empty-cell style and sets no address. The last step
        /// goes through the Value setter. When the style format is not "@", that setter turns null
        /// into empty text and leaves the type Blank.
        /// </summary>
        public BasicExcelCell(ExcelWorksheet Wsheet)
        {
            this.ParentWsheet = Wsheet;
            this._CellType = TypeOfCells.Blank;
            this.UsedInCells = new ArrayList();
            this.UsingCells  = new List<BasicExcelCell>();
            this._CellStyle  = new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, this);
            this._Hyperlink	 = new ExcelCellHyperlink(this);
            this._RichString = new RichTextString(this);
            this.Value		 = null;
        }
        /// <summary>
        /// Stores Value as given without classifying it. Nothing here derives a type from the
        /// value, so the type stays Blank until CellType is set.
        /// </summary>
        internal BasicExcelCell(XF Xf, object Value, ExcelWorksheet Wsheet, int RowIndex, int ColumnIndex)
        {                                                               
            this._CellType   = TypeOfCells.Blank;
            this.UsedInCells = new ArrayList();
            this.UsingCells  = new List<BasicExcelCell>();
            this.ParentWsheet= Wsheet;
            this._CellIndex  = new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);
            this._CellStyle  = new BasicExcelCellStyle(Xf, this);
            this._Hyperlink	 = new ExcelCellHyperlink(this);
            this._RichString = new RichTextString(this);
            this._Value      = Value;

            // Cells already registered in this column's UsedInCell list become dependents of the
            // new cell. Each is added to UsedInCells and gets this cell in its own UsingCells, so
            // both sides of the link match.
            if(Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
                {
                    this.UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }
        }
        /// <summary>
        /// Works like the constructor above, but copies an existing style and starts with a null
        /// value.
        /// </summary>
        internal BasicExcelCell(BasicExcelCellStyle Style, ExcelWorksheet Wsheet, int RowIndex, int ColumnIndex)
        {
            this._CellType   = TypeOfCells.Blank;
            this.UsedInCells = new ArrayList();
            this.UsingCells  = new List<BasicExcelCell>();
            this.ParentWsheet= Wsheet;
            this._CellIndex  = new ExcelCellAddress(RowIndex, ColumnIndex, ParentWsheet.WorksheetNumber);
            this._CellStyle  = new BasicExcelCellStyle(Style, this);
            this._Hyperlink  = new ExcelCellHyperlink(this);
            this._RichString = new RichTextString(this);
            this._Value      = null;

            if(Wsheet.ColumnWidths[ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[ColumnIndex].UsedInCell)
                {
                    this.UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }         
        }
        /// <summary>
        /// Reads one XML "c" element. All attributes are handled first ("r" gives the address, "t"
        /// the type, "s" the style), and the children come afterwards, so a "v" is always read with
        /// its type already known. Without a "t" attribute the type stays Number, so a "v" is
        /// parsed as a number.
        /// </summary>
        internal BasicExcelCell(XmlNode XmlCell, ExcelWorksheet Wsheet)
        {
            this.ParentWsheet   = Wsheet;
            this.UsedInCells    = new ArrayList();
            this.UsingCells     = new List<BasicExcelCell>();
            this._RichString    = new RichTextString(this);
            this._CellStyle     = new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, this);
            this._Hyperlink     = new ExcelCellHyperlink(this);
            this._CellType		= TypeOfCells.Number;

            XmlAttributeCollection XmlAttrlist = XmlCell.Attributes;
            foreach (XmlAttribute CellAttr in XmlAttrlist)
            {
                switch (CellAttr.Name)
                {
                    case "r":
                        this._CellIndex = ExcelCellCollection.GetSimpleIndex(CellAttr.Value, ParentWsheet.WorksheetNumber);
                        break;

                    case "t":
                        this._CellType = SetCellType(CellAttr);
                        break;

                    case "s":
                        // The style index is offset by 21 into the workbook's XfTable, so s="0"
                        // selects XfTable[21]. A value that is not an integer throws.
                        int styleIndex;
                        if (!int.TryParse(CellAttr.Value, out styleIndex))
                            throw (new ExcelDataFormatException("Incorrect value of s - attribute of \"c\" - tag. Value of s - attribute = " + CellAttr.Value + "."));
                        this._CellStyle = new BasicExcelCellStyle(Wsheet.ParentWbook.XfTable[styleIndex + 21], this);
                        break;

                    // vm and ph are accepted and ignored. Any other attribute name throws.
                    case "vm":
                    case "ph":
                        break;

                    default: throw (new ExcelDataFormatException("Unknown name of attribute of \"c\" - tag. Name of attribute - " + CellAttr.Name + "."));
                }
            }

            // A "c" with no children is Blank even when "t" named another type.
            if (!XmlCell.HasChildNodes)
                this._CellType = TypeOfCells.Blank;
            else
            {
                XmlNodeList XmlNodes = XmlCell.ChildNodes;
                foreach (XmlNode CellChild in XmlNodes)
                {
                    switch (CellChild.Name)
                    {
                        // Any exception from SetFormula is swallowed, and the type stays as "t"
                        // set it, so a later "v" is read by that type. On success the type becomes
                        // Formula, and SetCellValue then keeps the "v" text as the cached result.
                        case "f":
                            try{
                                this.SetFormula(CellChild);
                            }catch{
                                break;
                            }
                            this._CellType = TypeOfCells.Formula;
                            break;

                        // Shared-string indexes in "v" are resolved against the workbook's Sst.
                        case "v":
                            SetCellValue(CellChild, Wsheet.ParentWbook.Sst);
                            break;

                        // An inline string (t="inlineStr") is stored as text, like a shared string.
                        case "is":
                            this._Value = CellChild.InnerText;
                            break;

                        default: throw (new ExcelDataFormatException("Unknown name of child node of \"c\" - tag. Name of child - " + CellChild.Name + "."));
                    }
                }
            }
            // SetCellValue has already run with the separate Boolean and Error types, so they are
            // merged into BoolErr only after all children are read. WriteTo and CreateTagCell
            // treat the two alike afterwards.
            if(this._CellType == TypeOfCells.Error || this._CellType == TypeOfCells.Boolean)
                this._CellType = TypeOfCells.BoolErr;

            // Uses the address read from "r". The column linking is the same as in the other
            // constructors.
            if (Wsheet.ColumnWidths[this._CellIndex.ColumnIndex].UsedInCell.Count > 0)
            {
                foreach (BasicExcelCell cell in Wsheet.ColumnWidths[this._CellIndex.ColumnIndex].UsedInCell)
                {
                    this.UsedInCells.Add(cell);
                    cell.UsingCells.Add(this);
                }
            }
        }
        /// <summary>
        /// Reads an "f" element. A shared formula that carries text defines its group: its range
        /// from "ref" and its parsed tokens go into the worksheet's ShrFmlaList, and the cell keeps
        /// only the text. A shared "f" without text sets nothing. Any other "t" value, or no "t" at
        /// all, parses the text into this cell's own RPN.
        /// </summary>
        private void SetFormula(XmlNode FormulaNode)
        {
            string shared = "normal";
            ExcelCellAddress[] SharedRefers = new ExcelCellAddress[0];
            XmlAttributeCollection attr = FormulaNode.Attributes;
            if (attr != null)
            {
                foreach (XmlAttribute at in attr)
                {
                    switch (at.Name)
                    {
                        case "aca":
                        case "bx":
                        case "ca":
                        case "del1":
                        case "del2":
                        case "dt2D":
                        case "dtr":
                        case "r1":
                        case "r2":
                            break;
                        case "ref":
                            // A reference such as "B2:B5" splits into two addresses. The first and
                            // last converted entries give the range corners used below.
                            string[] refer = at.Value.Split(':');
                            SharedRefers = ExcelCellCollection.GetComplexIndex(refer, this.ParentWsheet.WorksheetNumber);
                            break;
                        // si is passed over. The ShrFmlaList entry carries only the range, the
                        // tokens and the text.
                        case "si":
                            break;
                        case "t":
                            shared = at.Value;
                            break;
                        default: throw (new ExcelDataFormatException("Unknown name of attribute of \"f\" - tag. Name of attribute - " + at.Name + "."));
                    }
                }
            }
            if (shared == "shared")
            {
                // Without a "ref" attribute SharedRefers is empty, so indexing it throws. The
                // constructor's catch then drops the formula.
                if (FormulaNode.InnerText != "") //если это родительская формула
                {
                    SHRFMLA shfmla = new SHRFMLA();
                    shfmla.FirstRow = SharedRefers[0].RowIndex;
                    shfmla.FirstCol = (short)SharedRefers[0].ColumnIndex;
                    shfmla.LastRow  = SharedRefers[SharedRefers.Length - 1].RowIndex;
                    shfmla.LastCol  = (short)SharedRefers[SharedRefers.Length - 1].ColumnIndex;
                    shfmla.RPN = FormulaParser.StringToRPN(FormulaNode.InnerText, ParentWsheet);
                    shfmla.FormulaString = "=" + FormulaNode.InnerText;
                    ParentWsheet.ShrFmlaList.Add(shfmla);
                    this._FormulaString = "=" + FormulaNode.InnerText;
                }
            }
            else //независимая формула или производная
            {
                // StringToRPN gets the text without a leading '=', while the stored string adds
                // one.
                this._RPN = FormulaParser.StringToRPN(FormulaNode.InnerText, ParentWsheet);
                this._FormulaString = "=" + FormulaNode.InnerText;
            }
        }
        /// <summary>
        /// Maps the "t" attribute. An inline string shares LabelSST with shared strings, but its
        /// text comes from the "is" child, not from an index in "v". An unknown value throws a
        /// plain Exception rather than ExcelDataFormatException.
        /// </summary>
        private TypeOfCells SetCellType(XmlAttribute CellAttr_t)
        {
            switch (CellAttr_t.InnerText)
            {
                case "s": return TypeOfCells.LabelSST;
                case "inlineStr": return TypeOfCells.LabelSST;
                case "b": return TypeOfCells.Boolean;
                case "e": return TypeOfCells.Error;
                case "n": return TypeOfCells.Number;
                case "str": return TypeOfCells.Str;
                default: throw (new Exception("Unknown type of t_attribute of Cell."));
            }
        }
        /// <summary>
        /// Interprets a "v" child by the type already set. Numbers parse with en-US rules and
        /// NumberStyles.Any, so "1,234.5" and "1.5E3" are accepted whatever the current culture.
        /// </summary>
        private void SetCellValue(XmlNode CellChild_v, SST Sst)
        {
            CultureInfo Culture = new CultureInfo("en-US");
            switch (this._CellType)
            {
                case TypeOfCells.LabelSST:
                    int n;
                    // For shared strings "v" is a position in Sst.RichStringList. Text that is not
                    // an integer throws.
                    if (!int.TryParse(CellChild_v.InnerText, out n))
                        throw (new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + "."));

                    // A rich string goes through RichString, which also stores its text in _Value. A
                    // plain string is stored as text in _Value.
                    if (Sst.RichStringList[n].IsRichString)
                        this.RichString = new RichTextString(Sst.RichStringList[n].RichString, this);
                    else
                        this._Value = Sst.RichStringList[n].ToString();

                    break;
                case TypeOfCells.Number:
                    double number;
                    if (!double.TryParse(CellChild_v.InnerText, NumberStyles.Any, Culture, out number))
                        throw (new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + "."));

                    this._Value = number;
                    break;
                // Only "1" and "0" are accepted. "true" or "false" throws.
                case TypeOfCells.Boolean:
                    if (CellChild_v.InnerText == "1")
                        this._Value = true;
                    else if (CellChild_v.InnerText == "0")
                        this._Value = false;
                    else
                        throw (new ExcelDataFormatException("Incorrect InnerText of \"v\" tag. InnerText = " + CellChild_v.InnerText + "."));
                    
                    break;
                // Error codes such as "#DIV/0!" are kept as their text.
                case TypeOfCells.Error:
                    this._Value = CellChild_v.InnerText;
                    break;
                // When the "f" parsed, "v" is the cached result and is kept as text, not converted
                // to a number.
                case TypeOfCells.Formula:
                    this._Value = CellChild_v.InnerText;
                    break;
                // A "v" under t="str" comes here when no "f" set Formula first, as when the
                // formula could not be parsed: the text result is kept as a text cell.
                case TypeOfCells.Str:
                    this._Value = CellChild_v.InnerText;
                    this._CellType = TypeOfCells.LabelSST;
                    break;

                // Any other type, Blank included, throws.
                default: throw (new Exception("Incorrect type of cell."));

            }
        }
        /// <summary>
        /// Formats the value for display. Text that is not numeric comes back as is. A number goes
        /// through the format section chosen by GetCorrectFormat, which is cleaned of Excel-only
        /// characters and then passed to String.Format, the fraction helper or DateToString,
        /// depending on GetFormatType.
        /// </summary>
        public string ValueWithFormat()
        {
            // Null and empty values show as empty text. Values whose text Functions.IsDouble
            // rejects, such as labels, skip formatting.
            if (this._Value == null)
                return "";
            else if (this._Value.ToString() == "")
                return "";
            else if (!Functions.IsDouble(this._Value.ToString()))
                return _Value.ToString();

            string StrFormat = this.GetCorrectFormat();
            TypeOfCellDataFormat FormatType = GetFormatType(StrFormat);

            string add = "";

            // An empty, "@" or "GENERAL" format, compared exactly, shows the plain ToString of the
            // value. "@" also arrives here when GetCorrectFormat found no section whose condition
            // held.
            if (StrFormat == "" | StrFormat == "@" | StrFormat == "GENERAL")
                return _Value.ToString();

            
            decimal numeric = Convert.ToDecimal(_Value);
            
            int FractPosition;
            // The fraction text is built first, then everything from '/' on is cut, leaving the
            // whole-number part. For 2.75 with "# ?/?", add becomes "3/4" and StrFormat becomes "#
            // ?".
            if (FormatType == TypeOfCellDataFormat.Fractional)
            {
                add = this.DecimalToIndicatedDivision(numeric, StrFormat, out FractPosition);
                StrFormat = StrFormat.Remove(FractPosition);
            }
            
            // Rewrites the format for .NET. A backslash skips the escaped character, quoted text
            // is stepped over, and '(', ')', '*' and '?' are removed. i-- after each removal keeps
            // the next character from being skipped.
            for (int i = 0; i < StrFormat.Length; i++)
            {
                switch (StrFormat[i])
                {
                    case '\\':
                        i++;
                        break;
                    case '"':
                        // i jumps to the closing quote, so quoted text is left untouched. With no
                        // closing quote, i stays on the opening quote and scanning goes on after
                        // it.
                        for (int j = i + 1; j < StrFormat.Length; j++)
                        {
                            if (StrFormat[j] == '"')
                            {
                                i += j - i;
                                break;
                            }
                        }
                        break;
                    // Only the '_' is replaced, so "0_)" becomes "0 )". The ')' is then removed,
                    // giving "0 ", which prints 5 as "5 ". A '_' followed by '-' is removed
                    // together with it.
                    case '_':
                        if (StrFormat.Length > i + 1)
                        {
                            if (StrFormat[i + 1] == '-')
                            {
                                StrFormat = StrFormat.Remove(i, 2);
                                i--;
                                break;
                            }
                            else
                            {
                                StrFormat = StrFormat.Remove(i, 1);
                                StrFormat = StrFormat.Insert(i, " ");
                                break;
                            }
                        }
                        else
                        {
                            StrFormat = StrFormat.Remove(i, 1);
                            StrFormat = StrFormat.Insert(i, " ");
                            break;
                        }
                    case '(':
                    case ')':
                    case '*':
                    case '?':
                        StrFormat = StrFormat.Remove(i, 1);
                        i--;
                        break;
                    // A minus is removed except in date formats, where it separates parts.
                    // String.Format adds the sign of a negative number itself.
                    case '-':
                        if (FormatType != TypeOfCellDataFormat.DataTime)
                        {
                            StrFormat = StrFormat.Remove(i, 1);
                            i--;
                        }
                        break;
                }
            }
            // The whole-number part is formatted from the truncated value and the fraction is
            // appended. For 0.75, (int) gives 0, "# " formats it as " ", and the trim below turns
            // " 3/4" into "3/4". Other numeric formats use en-US rules, so '.' is the decimal
            // point.
            if (FormatType == TypeOfCellDataFormat.Fractional)
            {
                StrFormat = String.Format("{0:" + StrFormat + "}", (int)numeric);
                StrFormat = StrFormat + add;
            }
            else if (FormatType == TypeOfCellDataFormat.DataTime)
            {
                StrFormat = this.DateToString(numeric, StrFormat);
            }
            else
                StrFormat = String.Format(new CultureInfo("en-US", false), "{0:" + StrFormat + "}", numeric);
            // Removes leading spaces left by '_' or by an empty whole-number part. Trailing spaces
            // stay.
            StrFormat = StrFormat.TrimStart(' ');
            
            return StrFormat;
        }
        /// <summary>
        /// Picks the format section for the current value. Sections are split on ';'. A section is
        /// taken when its bracketed condition, such as "[&lt;0]", holds for the value, or as soon
        /// as it is reached if it has no condition. A currency bracket is replaced by its symbol.
        /// If no section is taken, "@" is returned.
        /// </summary>
        internal string GetCorrectFormat()
        {
            // An empty or "@" style format gives an empty result, which ValueWithFormat shows as
            // plain text.
            if (this._CellStyle._StringFormat == "" | this._CellStyle._StringFormat == "@")
                return "";
            
            string[] StrFormats = this._CellStyle._StringFormat.Split(';');
            string Result = "@";
            bool Find = false;
            for (int i = 0; i < StrFormats.Length; i++)
            {
                string condition = "";
                int start = 0;
                // Each '[' is matched with every later ']' without stopping, so the condition
                // spans from the last '[' to the last ']'. For "[Red][<0]0" the condition is
                // "[<0]" with start 5.
                for (int j = 0; j < StrFormats[i].Length; j++)
                {
                    if (StrFormats[i][j] == '[')
                    {
                        for (int k = j + 1; k < StrFormats[i].Length; k++)
                        {
                            if (StrFormats[i][k] == ']')
                            {
                                condition = StrFormats[i].Substring(j, k - j + 1);
                                start = j;
                            }
                        }
                    }
                }

                // The two-character operators are listed first, so "<>" and "<=" are not read as
                // "<". curr matches from a '$' through the last '-', and the text between them is
                // what gets inserted.
                Match comp = Regex.Match(condition, @"<>|<=|>=|=|<|>");
                Match curr = Regex.Match(condition, @"\$.+-");
                
                // A null or non-numeric value compares as 0, so a text value takes a section
                // marked "[=0]".
                double r1 = 0;
                if(this._Value != null)
                    double.TryParse(this._Value.ToString(), out r1);
                
                if (!Find && comp.Length > 0)
                {
                    double r2 = 0;
                    // The number is read from just after the operator to just before ']', which
                    // requires the operator to follow '[' directly. "[>=100]" gives "100".
                    string r2_parse = condition.Substring(1 + comp.Length, condition.Length - (comp.Length + 2));
                    double.TryParse(r2_parse, out r2);

                    // A section whose condition fails moves on to the next section with continue.
                    // The first section whose condition holds is taken without its condition.
                    switch (comp.Value)
                    {
                        case "=":
                            if (r1 == r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                        case "<>":
                            if (r1 != r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                        case "<=":
                            if (r1 <= r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                        case ">=":
                            if (r1 >= r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                        case "<":
                            if (r1 < r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                        case ">":
                            if (r1 > r2)
                            {
                                Result = StrFormats[i];
                                Find = true;
                            }
                            else
                                continue;
                            break;
                    }
                    // Only the condition is cut from the chosen section, so "[Red][<0]0" becomes
                    // "[Red]0".
                    if (Find)
                        Result = Result.Replace(condition, "");
                }
                // A currency tag takes its section unconditionally. The tag is removed and the
                // text between '$' and the last '-' is put where the tag began.
                if (!Find && curr.Length > 0)
                {
                    Result = StrFormats[i];
                    Result = Result.Replace(condition, "");
                    Result = Result.Insert(start, curr.Value.Substring(1, curr.Value.Length - 2));
                    Find = true;
                }
                // Any other bracket, such as a colour name, is dropped and its section is taken.
                if (!Find && curr.Length == 0 && comp.Length == 0 && condition.Length > 0)
                {
                    Result = StrFormats[i];
                    Result = Result.Replace(condition, "");
                    Find = true;
                }
                // A section with no brackets is always taken, so later sections are reached only
                // after conditional ones fail. For "[<0]0.0;0", a value of 5 fails the first
                // section and takes "0", while -2 takes "0.0".
                if (!Find && curr.Length == 0 && comp.Length == 0 && condition.Length == 0)
                {
                    Result = StrFormats[i];
                    Find = true;
                }
                
                if(Find)
                    break;
            }
            return Result;
        }
        /// <summary>
        /// Classifies a format by its characters after bracketed parts are removed; quoted text and
        /// escaped characters are skipped. Every character is checked against all groups, so the
        /// last matching character decides, except that '#', '0' or '?' after '/' keeps Fractional.
        /// "0.00%" is Percentage, "# ?/?" is Fractional, and "m/d/yyyy" is DataTime even though
        /// '/' sets Fractional on the way.
        /// </summary>
        internal static TypeOfCellDataFormat GetFormatType(string format)
        {
            TypeOfCellDataFormat Type = TypeOfCellDataFormat.Unknown;

            // Bracketed parts are cut before scanning, so "[Red]0.00" is classified by "0.00", and
            // the 'd' in Red cannot make it a date.
            for (int i = 0; i < format.Length; i++)
                if (format[i] == '[')
                {
                    for (int j = i + 1; j < format.Length; j++)
                        if (format[j] == ']')
                            format = format.Remove(i, j - i + 1);
                }

            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '\\')
                {
                    i++;
                    continue;
                }
                if (format[i] == '"')
                {
                    i = format.IndexOf('"', i + 1);
                    if (i < 0)
                        break;
                    continue;
                }
                if ((format[i] == '#' | format[i] == '0' | format[i] == '?') && Type != TypeOfCellDataFormat.Fractional)
                {
                    Type = TypeOfCellDataFormat.Numerical;
                }
                if (format[i] == 'y' | format[i] == 'm' | format[i] == 'M' | format[i] == 'd' | format[i] == 'h' | format[i] == 's')
                {
                    Type = TypeOfCellDataFormat.DataTime;
                }
                if (format[i] == '/')
                {
                    Type = TypeOfCellDataFormat.Fractional;
                }
                // Uses the current culture's currency symbol. Because a later digit overrides the
                // match, under a '$' culture "$0.00" ends up Numerical while "0.00 $" ends up
                // Financial.
                if ( format[i] == (CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol).ToCharArray()[0])
                {
                    Type = TypeOfCellDataFormat.Financial;
                }
                if (format[i] == '%')
                {
                    Type = TypeOfCellDataFormat.Percentage;
                }
                if (format[i] == '@')
                {
                    Type = TypeOfCellDataFormat.General;
                }
            }
            return Type;
        }
        /// <summary>
        /// Clears only this cell's two lists. Other cells' lists still name this cell until they
        /// are cleared too.
        /// </summary>
        internal void ResetReference()
        {
            this.UsedInCells.Clear();
            this.UsingCells.Clear();
        }
        /// <summary>
        /// Builds the fraction text for a number's fractional digits and reports where '/' sits in
        /// the format. A fixed denominator after '/' (2, 4, 8, 16, or 1 followed by zeros) rescales
        /// the digits to that denominator. Anything else reduces the fraction instead. Returns ""
        /// when there are no fractional digits, and "0" when the value is below the fixed step.
        /// </summary>
        private string DecimalToIndicatedDivision(decimal num, string format, out int FractPosition)
        {
            bool Find = false;
            int IndFraction = 1;
            double denominator = 1;
            FractPosition = 0;
            
            // numerator is the fractional digits as a number and denominator is 10 to the power of their
            // count, so 2.75 gives 75 over 100. A whole number, with no '.' or ',' in its
            // current-culture text, gets the digits "0" and no fraction text below.
            string StrNum = Convert.ToString(num);
            string[] Temp = (StrNum + ".0").Split(new char[] { '.', ',' });
            double numerator = Convert.ToDouble(Temp[1]);
            for (int i = 0; i < Temp[1].Length; i++)
                denominator *= 10;

            // FractPosition is the first '/'. ValueWithFormat cuts the format there.
            for (int i = 0; i < format.Length; i++)
            {
                if (format[i] == '/')
                {
                    FractPosition = i;
                    break;
                }
            }
            if (numerator == 0)
                return "";
            // Scans the characters after '/'. A '?' moves on, and the first other character
            // decides whether a fixed denominator applies.
            for (int i = 1; FractPosition + i + 1 <= format.Length; i++)
            {
                switch (format[FractPosition + i])
                {
                    case '1':
                        // '1' followed by '6' means sixteenths. When '1' is followed by zeros,
                        // each '0' multiplies by ten, so "/100" gives hundredths.
                        for (int j = FractPosition + i + 1; j < format.Length; j++)
                        {
                            if (format[j] == '6')
                            {
                                // The threshold compares the whole value, not just its fraction.
                                // So 2.05 with "/16" still becomes 5 over 100 rescaled to 0.8 over
                                // 16, shown as "1/16", while 0.05 shows "0".
                                if (num < 0.0625m)
                                    return StrNum = "0";

                                Find = true;
                                IndFraction = 16;
                                break;
                            }
                            if (format[j] == '0')
                            {
                                Find = true;
                                IndFraction *= 10;
                                continue;
                            }
                            break;
                        }
                        break;
                    case '2':
                        if (num < 0.5m)
                            return StrNum = "0";

                        Find = true;
                        IndFraction = 2;
                        break;
                    case '4':
                        if (num < 0.25m)
                            return StrNum = "0";

                        Find = true;
                        IndFraction = 4;
                        break;
                    case '8':
                        if (num < 0.125m)
                            return StrNum = "0";

                        Find = true;
                        IndFraction = 8;
                        break;
                    // A '3', as in "/32", ends the scan without a fixed denominator, so the
                    // fraction is reduced instead.
                    case '3':
                        break;
                }
                if (Find)
                    break;
                if (format[FractPosition + i] == '?')
                    continue;

                break;
            }
            
            if(Find)
            {
                // Rescales to the fixed denominator. For 0.3 with "/4", numerator 3 and denominator 10 give
                // temp 2.5, so denominator becomes 4 and numerator 1.2. That rounds to 1, giving "1/4".
                double temp = denominator / (double)IndFraction;
                denominator = denominator / temp;
                numerator = numerator / temp;
            }
            else
            {
                double a = denominator;
                double b = numerator;
                double r;

                // Euclid's algorithm on denominator and numerator, stopping when the remainder is below 1.
                // For 0.75, 100 and 75 leave a remainder of 25, then 75 and 25 leave 0. Both are
                // divided by 25, giving "3/4".
                while (true)
                {
                    int d = (int)(a / b);
                    r = a - b * d;
                    if ((r == 0.0d) | (r < 1.0d))
                    {
                        r = b;
                        break;
                    }
                    else
                    {
                        a = b;
                        b = r;
                    }
                }
                denominator = denominator / r;
                numerator = numerator / r;
            }
            // Math.Round rounds halves to even by default, and a numerator that rounds to 0 is
            // raised to 1. So 1.1 with "/4" gives 0.4 over 4, shown as "1/4".
            denominator = Math.Round(denominator);
            numerator = Math.Round(numerator);
            if (numerator < 1)
                numerator = 1;

            StrNum = Convert.ToString(numerator) + "/" + Convert.ToString(denominator);
            return StrNum;
        }
        /// <summary>
        /// Turns a day count into text with an Excel date format. Days are counted from 1899-12-31,
        /// so 1 is 1900-01-01. Above 59 one day is taken off, so 59 and 60 both land on 1900-02-28
        /// and 61 on 1900-03-01. The fraction becomes seconds: 0.5 gives 500000000, then about
        /// 4.32, then 43200 seconds, which is 12:00.
        /// </summary>
        private string DateToString(decimal num, string format)
        {
            double Seconds = 0.0d;
            long WholeDays = (long)num / 1;
            double FractionDays = (double)num % 1;
            int indEnd, indStart;

            DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0);
            if (num <= 59)
                dt = dt.AddDays((double)WholeDays);
            else
                dt = dt.AddDays((double)(WholeDays - 1));
            
            FractionDays *= 1000000000.0;
            Seconds = FractionDays / 115740740;
            Seconds *= 10000.0d;
            Seconds = Math.Round(Seconds);
            dt = dt.AddSeconds(Seconds);

            // A format of just "mm" is read as a month.
            if (format == "mm")
                format = "MM";

            // Only lower-case "am/pm" is matched. It becomes a literal A or P followed by an
            // escaped M, chosen by the hour.
            Match amtime = Regex.Match(format, "am/pm");
            if (amtime.Value != "")
            {
                if (dt.Hour >= 12)
                    format = format.Replace("am/pm", "P\\M");
                else
                    format = format.Replace("am/pm", "A\\M");
            }

            // Excel day and year codes ignore case, while .NET reads only d and y.
            format = format.Replace('D', 'd').Replace('Y', 'y');

            // Excel uses m for both month and minute. A run of m becomes M (month) in two cases.
            // One is when the run starts the format and the character after the separator that
            // follows the run is y or d. The other is when the character before the separator
            // that precedes the run is y or d. A separator is one character, or two when escaped
            // as in "\.". For example, "dd.mm.yyyy" becomes "dd.MM.yyyy". Other runs stay minutes.
            MatchCollection TimeFormat = Regex.Matches(format, "m+");
            for (int i = 0; i < TimeFormat.Count; i++)
            {
                indStart = TimeFormat[i].Index;
                indEnd = TimeFormat[i].Index + TimeFormat[i].Length;

                if (indStart == 0)
                {
                    // This assumes a separator between the run and the next part, and at least
                    // one character after it.
                    int next = TimeFormat[i].Length + (format[TimeFormat[i].Length] == '\\' ? 2 : 1);
                    if (format[next] == 'y')
                    {
                        // Removing the run and inserting as many 'M' keeps the length unchanged.
                        // The indexes of later matches, found before any change, therefore stay
                        // valid.
                        format = format.Remove(indStart, TimeFormat[i].Length);
                        for (int j = 0; j < TimeFormat[i].Length; j++)
                            format = format.Insert(indStart, "M");
                    }

                    if (format[next] == 'd')
                    {
                        format = format.Remove(indStart, TimeFormat[i].Length);
                        for (int j = 0; j < TimeFormat[i].Length; j++)
                            format = format.Insert(indStart, "M");
                    }                   
                }
                else
                {
                    // A run starting at index 1 has no room for a character before a separator, so
                    // it stays minutes. "h:mm" looks back at 'h' and also stays minutes.
                    // "yyyy\.mm" steps over the escape to reach 'y' and becomes months.
                    if (indStart > 1)
                    {
                        int previous = indStart > 2 && format[indStart - 2] == '\\' ? indStart - 3 : indStart - 2;
                        if (format[previous] == 'y')
                        {
                            format = format.Remove(indStart, TimeFormat[i].Length);
                            for (int j = 0; j < TimeFormat[i].Length; j++)
                                format = format.Insert(indStart, "M");
                        }

                        if (format[previous] == 'd')
                        {
                            format = format.Remove(indStart, TimeFormat[i].Length);
                            for (int j = 0; j < TimeFormat[i].Length; j++)
                                format = format.Insert(indStart, "M");
                        }
                    }
                }
            }

            // Hours are shown on the 24-hour clock.
            format = format.Replace('h', 'H');            

            // CurrentCulture also supplies the separators that .NET puts in place of '/' and ':'
            // in the pattern, as well as month and day names.
            return (dt.ToString(format, CultureInfo.CurrentCulture));
        }
        internal byte[] RPN
        {
            get
            {
                return this._RPN;
            }
            set
            {
                this._RPN = value;
            }
        }
        /// <summary>
        /// Each precedent is looked up by row and column on its own worksheet.
        /// </summary>
        public ExcelCell[] GetTracePrecedents()
        {
            ExcelCell[] Result = new ExcelCell[this.UsingCells.Count];
            for (int i = 0; i < Result.Length; i++)
                Result[i] = ParentWsheet.ParentWbook._Worksheets[UsingCells[i]._CellIndex.WsheetIndex]._Rows[UsingCells[i]._CellIndex.RowIndex].Cells[UsingCells[i]._CellIndex.ColumnIndex];

            return Result;
        }
        /// <summary>
        /// Links this formula cell to the cells its RPN reads. New precedents from FindUsedCells
        /// are added to UsingCells without duplicates. This cell is then added, also without
        /// duplicates, to the UsedInCells of the cell at each precedent's address. Entries from
        /// earlier calls are never removed here, so a changed formula keeps its old links until the
        /// lists are cleared.
        /// </summary>
        internal void FindConnection()
        {
            ArrayList CellArray = FormulaParser.FindUsedCells(this.RPN, this, ParentWsheet);
            BasicExcelCell Cell;
            foreach (object o in CellArray)
            {
                Cell = (BasicExcelCell)o;
                if (!IsUsingCell(Cell))
                    this.UsingCells.Add(Cell);
            }
            foreach (BasicExcelCell cell in UsingCells)
            {
                int rowIndex = cell.CellIndex.RowIndex;
                int columnIndex = cell.CellIndex.ColumnIndex;
                int wsheetIndex = cell.CellIndex.WsheetIndex;
                // The dependent side is reached through the workbook, at the precedent's
                // worksheet, row and column.
                if (!ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].IsUsedInCell(this))
                    ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].UsedInCells.Add(this);
            }
        }
        /// <summary>
        /// FindConnection runs first so the links are current. Calculate's result replaces _Value,
        /// and the type is left unchanged.
        /// </summary>
        internal void ReCountFormula()
        {
            FindConnection();
            _Value = FormulaParser.Calculate(this.RPN, this.ParentWsheet);
        }
        /// <summary>
        /// True when some cell is both read by this cell and reads it. Only these two lists are
        /// compared, so the check sees direct mutual references. That includes a cell reading
        /// itself, when the address lookup returns this same cell.
        /// </summary>
        private bool IsReversibleReferens()
        {
            foreach (BasicExcelCell c1 in this.UsingCells)
                foreach (BasicExcelCell c2 in this.UsedInCells)
                    if (c1 == c2)
                        return true;

            return false;
        }
        /// <summary>
        /// Both lookups compare by reference, since this class defines no == operator.
        /// </summary>
        private bool IsUsedInCell(BasicExcelCell Cell)
        {
            for (int i = 0; i < UsedInCells.Count; i++)
            {
                if (Cell == (BasicExcelCell)UsedInCells[i])
                    return true;
            }
            return false;
        }
        private bool IsUsingCell(BasicExcelCell Cell)
        {
            for (int i = 0; i < UsingCells.Count; i++)
            {
                if (Cell == UsingCells[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Parses text typed into the cell. Under a "@" format the text is stored as a label.
        /// Otherwise a leading '=' makes a formula, text that Functions accepts as a number or
        /// boolean is converted, other text becomes a label, and empty text blanks the cell. Plain
        /// values recount the formulas that read this cell and drop this cell's own precedent
        /// links.
        /// </summary>
        internal void ParseValue(string value)
        {
            if (this._CellStyle._StringFormat != "@")
            {
                if (value.Length > 0)
                {
                    if (value[0] == '=')
                    {
                        // The type is set before parsing. If parsing or the check below throws,
                        // the cell stays Formula with whatever RPN and links were already set.
                        // This path does not update _FormulaString.
                        this._CellType = TypeOfCells.Formula;
                        this.RPN = FormulaParser.StringToRPN(value.Substring(1), ParentWsheet);
                        this.FindConnection();
                        if (this.IsReversibleReferens())
                            throw (new Exception("Exception. Reversible reference."));
                        else
                            this.ReCountFormula();
                    }
                    else
                    {
                        this._RichString.Clear();
                        // A hyperlink's description takes the text before the type is replaced
                        // below.
                        if (this._CellType == TypeOfCells.Hyperlink)
                            this.Hyperlink.Description = value;

                        if (Functions.IsDouble(value) | Functions.IsNumber(value))
                        {
                            this._CellType = TypeOfCells.Number;
                            this._Value = Convert.ToDouble(value);
                        }
                        else if (Functions.IsBool(value.ToString()))
                        {
                            // Convert.ToBoolean accepts "True" or "False" in any letter case.
                            this._CellType = TypeOfCells.Boolean;
                            this._Value = Convert.ToBoolean(value);
                        }
                        else
                        {
                            this._CellType = TypeOfCells.LabelSST;
                            this._Value = value;
                        }

                        BasicExcelCell Cell;
                        int rowIndex, columnIndex, wsheetIndex;
                        // Each dependent is looked up by address and recalculated from the new
                        // value.
                        if (UsedInCells.Count > 0)
                        {
                            foreach (object o in UsedInCells)
                            {
                                Cell = (BasicExcelCell)o;
                                rowIndex = Cell.CellIndex.RowIndex;
                                columnIndex = Cell.CellIndex.ColumnIndex;
                                wsheetIndex = Cell.CellIndex.WsheetIndex;
                                ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].ReCountFormula();
                            }
                        }
                        // A plain value reads no cells, so this cell is taken out of each
                        // precedent's UsedInCells and its own UsingCells is emptied.
                        if (UsingCells.Count > 0)
                        {
                            foreach (BasicExcelCell cell in UsingCells)
                            {
                                rowIndex = cell.CellIndex.RowIndex;
                                columnIndex = cell.CellIndex.ColumnIndex;
                                wsheetIndex = cell.CellIndex.WsheetIndex;
                                ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].UsedInCells.Remove(this);
                            }
                            UsingCells.Clear();
                        }
                    }
                }
                else
                {
                    // Empty text blanks the cell and clears a hyperlink's link. _Value keeps its
                    // old content.
                    if (this._CellType == TypeOfCells.Hyperlink)
                        this.Hyperlink.Link = "";
                    this._CellType = TypeOfCells.Blank;
                }
            }
            else
            {
                this._Value = value;
                this._CellType = TypeOfCells.LabelSST;
            }
        }
        internal ExcelCellAddress CellIndex
        {
            get
            {
                return this._CellIndex;
            }
            set
            {
                this._CellIndex = value;
            }
        }
        /// <summary>
        /// Setting the type does not convert or touch _Value.
        /// </summary>
        internal TypeOfCells CellType
        {
            get
            {
                return this._CellType;
            }

            set
            {
                this._CellType = value;
            }
        }
        /// <summary>
        /// In a merged range, every cell other than the top-left one reports the top-left cell's
        /// formula.
        /// </summary>
        public string FormulaString
        {
            get
            {
                if (this.IsMerged && !this.IsTopLeftCell)
                     return ParentWsheet.Cells[this.MergedCells.FirstRow, this.MergedCells.FirstColumn].FormulaString;

                return this._FormulaString;
            }
        }
        public ExcelCellHyperlink Hyperlink
        {
            get
            {
                return this._Hyperlink;
            }
            set
            {
                this._Hyperlink = value;
            }
        }
        public bool IsEmpty
        {
            get
            {
                return (CellType == TypeOfCells.Blank);
            }
        }
        internal bool IsFormula
        {
            get
            {
                if (this._CellType == TypeOfCells.Formula)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Reads the merge flag of MergedCells. Setting false on a merged cell clears the flag on
        /// every cell of its range, this one included. Setting true changes nothing.
        /// </summary>
        public bool IsMerged
        {
            get
            {
                return this.MergedCells.IsMergered;
            }
            set
            {
                if (this.IsMerged && !value)
                {
                    int startRow = this.MergedCells.FirstRow;
                    int endRow = this.MergedCells.LastRow;
                    int startCol = this.MergedCells.FirstColumn;
                    int endCol = this.MergedCells.LastColumn;
                    for (int i = startRow; i <= endRow; i++)
                        for (int j = startCol; j <= endCol; j++)
                        {
                            this.ParentWsheet.Rows[i][j].MergedCells.IsMergered = false;
                        }
                }
            }
        }
        internal bool IsTopLeftCell
        {
            get
            {
                if (this.IsMerged)
                {
                    if ((this.MergedCells.FirstRow == this._CellIndex.RowIndex) && (this.MergedCells.FirstColumn == this._CellIndex.ColumnIndex))
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Assigning rich text also makes the cell a label, with its plain text in _Value.
        /// </summary>
        public RichTextString RichString
        {
            get
            {
                return this._RichString;
            }
            set
            {
                this._RichString = value;
                this._Value = this._RichString.ToString();
                this._CellType = TypeOfCells.LabelSST;
            }
        }
        internal BasicExcelCellStyle Style
        {
            get
            {
                return this._CellStyle;
            }
            set
            {
                this._CellStyle = value;
            }
        }
        /// <summary>
        /// The getter returns a stored double as a DateTime under a date format, using the same day
        /// and second arithmetic as DateToString. Negative numbers and everything else come back
        /// unchanged. The setter sorts the value by its runtime type, stores it in the form WriteTo
        /// and CreateTagCell expect, and recounts dependent formulas.
        /// </summary>
        public Object Value
        {
            get
            {
                if (GetFormatType(GetCorrectFormat()) == TypeOfCellDataFormat.DataTime)
                {
                    // The (double) cast unboxes, so a value stored as anything other than a double
                    // throws InvalidCastException, and the catch returns it unchanged. For 1.5 the
                    // result is 1900-01-01 12:00.
                    try
                    {
                        if ((double)_Value < 0.0d)
                            return _Value;

                        double Seconds = 0.0d;
                        long WholeDays = (long)((double)_Value / 1);
                        double FractionDays = (double)_Value % 1;

                        DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0);
                        if ((double)_Value <= 59)
                            dt = dt.AddDays((double)WholeDays);
                        else
                            dt = dt.AddDays((double)(WholeDays - 1));

                        FractionDays *= 1000000000.0;
                        Seconds = FractionDays / 115740740;
                        Seconds *= 10000.0;
                        Seconds = Math.Round(Seconds);
                        dt = dt.AddSeconds(Seconds);
                        return dt;
                    }
                    catch (Exception)
                    {
                        return _Value;
                    }
                }
                else
                    return _Value;
            }
            set
            {
                if (this._CellStyle._StringFormat != "@")
                {
                    // Only these seven numeric types count as numbers. Others, such as uint or
                    // char, and also null, reach the last branch and blank the cell.
                    if (value is float || value is double || value is decimal
                        || value is byte || value is short || value is int || value is long)
                    {
                        this._Value = Convert.ToDouble(value, new CultureInfo("en-US"));
                        this._CellType = TypeOfCells.Number;
                    }
                    else if (value is Boolean)
                    {
                        this._Value = Convert.ToBoolean(value, new CultureInfo("en-US"));
                        this._CellType = TypeOfCells.Boolean;
                    }
                    else if (value is DateTime)
                    {
                        // The inverse of the getter. 864000000000 ticks make a day in .NET.
                        // 1900-03-01 is 60 days after 1899-12-31 and is stored as 61. Noon gives
                        // 43200 seconds, times 115740740e-13 that is 0.4999999968, which rounds to
                        // 0.5 at eight places. The style's format is replaced by
                        // DefinedFormats.Date_Time.
                        TimeSpan t = (DateTime)value - new DateTime(1899, 12, 31, 0, 0, 0);
                        long WholeDays = t.Ticks / 864000000000;
                        double FractionDays = Math.Round(((t.Ticks - WholeDays * 864000000000.0) / 10000000) * 115740740 * 1e-13, 8);
                        if (WholeDays >= 60)
                            WholeDays++;
                        this._Value = Convert.ToDouble(WholeDays + FractionDays, new CultureInfo("en-US"));
                        this._CellStyle._StringFormat = DefinedFormats.Date_Time;
                        this._CellType = TypeOfCells.Number;
                    }
                    else if (value is String)
                    {
                        // _FormulaString takes any text, formula or not.
                        _FormulaString = value as String;
                        if (_FormulaString.Length > 0)
                        {
                            // Unlike ParseValue, the type becomes Formula only after parsing,
                            // linking and the check succeed.
                            if (_FormulaString[0] == '=')
                            {
                                this.RPN = FormulaParser.StringToRPN(_FormulaString.Substring(1), ParentWsheet);
                                this.FindConnection();
                                if (this.IsReversibleReferens())
                                    throw (new Exception("Exception. Reversible reference."));
                                else
                                    this.ReCountFormula();

                                this._CellType = TypeOfCells.Formula;
                            }
                            else
                            {
                                this._Value = _FormulaString;
                                this._RichString.Clear();

                                // A hyperlink takes the text as its description and skips the
                                // dependent recount and the link cleanup. In both cases the type
                                // then becomes LabelSST.
                                if (this._CellType == TypeOfCells.Hyperlink)
                                {
                                    this.Hyperlink.Description = this._Value.ToString();
                                }
                                else
                                {
                                    int rowIndex, columnIndex, wsheetIndex;
                                    BasicExcelCell Cell;
                                    // Dependents recount with the new text, and this cell's
                                    // precedent links are removed, because a label reads no cells.
                                    if (UsedInCells.Count > 0)
                                    {
                                        foreach (object o in UsedInCells)
                                        {
                                            Cell = (BasicExcelCell)o;
                                            rowIndex = Cell.CellIndex.RowIndex;
                                            columnIndex = Cell.CellIndex.ColumnIndex;
                                            wsheetIndex = Cell.CellIndex.WsheetIndex;
                                            ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].ReCountFormula();
                                        }
                                    }
                                    if (UsingCells.Count > 0)
                                    {
                                        foreach (BasicExcelCell cell in UsingCells)
                                        {
                                            rowIndex = cell.CellIndex.RowIndex;
                                            columnIndex = cell.CellIndex.ColumnIndex;
                                            wsheetIndex = cell.CellIndex.WsheetIndex;
                                            ParentWsheet.ParentWbook._Worksheets[wsheetIndex].Rows[rowIndex][columnIndex].UsedInCells.Remove(this);
                                        }
                                        UsingCells.Clear();
                                    }
                                }
                                this._CellType = TypeOfCells.LabelSST;
                            }
                        }
                        else
                        {
                            // Empty text blanks the cell and stores empty text as its value.
                            if (this._CellType == TypeOfCells.Hyperlink)
                                this.Hyperlink.Link = string.Empty;
                            this._Value = string.Empty;
                            this._CellType = TypeOfCells.Blank;
                        }
                    }
                    else
                    {
                        if (this._CellType == TypeOfCells.Hyperlink)
                            this.Hyperlink.Link = string.Empty;
                        this._Value = string.Empty;
                        this._CellType = TypeOfCells.Blank;
                    }
                }
                else
                {
                    // Under a "@" format any value is kept as its text, so 5 is stored as "5".
                    this._Value = value.ToString();
                    this._CellType = TypeOfCells.LabelSST;
                }
                // Formulas that use this cell are recounted for a value of any type, as the text
                // branch above does for text.
                if (!(value is String))
                    foreach (BasicExcelCell cell in UsedInCells.ToArray())
                        ParentWsheet.ParentWbook._Worksheets[cell.CellIndex.WsheetIndex].Rows[cell.CellIndex.RowIndex][cell.CellIndex.ColumnIndex].ReCountFormula();
            }
        }
        /// <summary>
        /// Writes the cell as binary records. Each record starts with a type and a body length
        /// written through NotCryptedWrite, and its body follows through Write. The stated length
        /// has to match the bytes written after it. Number and RK both go out as a NUMBER record
        /// holding a double.
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            CultureInfo Culture = new CultureInfo("en-US", false);
            switch (CellType)
            {
                case TypeOfCells.Number:
                case TypeOfCells.RK:
                    writer.NotCryptedWrite((Int16)BIFF8Types.NUMBER);
                    // 14 covers the row, column, style index and the eight-byte double.
                    writer.NotCryptedWrite((Int16)14);
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    writer.Write(Convert.ToDouble(this._Value, Culture));
                    break;
                case TypeOfCells.LabelSST:
                    writer.NotCryptedWrite((Int16)BIFF8Types.LABEL_SST);
                    writer.NotCryptedWrite((Int16)10);
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    // The 10-byte body ends with IndSst as an Int32.
                    writer.Write(Convert.ToInt32(this.IndSst, Culture));
                    break;
                case TypeOfCells.Formula:
                    writer.NotCryptedWrite((Int16)BIFF8Types.FORMULA);
                    // Negative indexes are removed from the tokens before the length is taken,
                    // since the body is 22 bytes plus the token bytes.
                    this._RPN = FormulaParser.RemoveNegativeIndex(this._RPN);
                    writer.NotCryptedWrite((Int16)(22 + this.RPN.Length));
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    // The cached result decides the body. A boolean, an error or a number is
                    // written in place. Anything else is written through ValidValueOfFormula and
                    // is followed by a separate STRING record holding the text.
                    if (Functions.IsBool(Value.ToString()))
                    {
                        writer.Write(Functions.ValidValueOfFormula(Value.ToString()));
                        writer.Write((Int16)0);
                        writer.Write((Int32)0);
                        writer.Write((Int16)this.RPN.Length);
                        writer.Write(this.RPN);
                    }
                    else if (Functions.IsError(Value.ToString()))
                    {
                        writer.Write(Functions.ValidValueOfFormula(Value.ToString()));
                        writer.Write((Int16)0);
                        writer.Write((Int32)0);
                        writer.Write((Int16)this.RPN.Length);
                        writer.Write(this.RPN);
                    }
                    else if (Functions.IsDouble(Value))
                    {
                        writer.Write(Convert.ToDouble(Value, Culture));
                        writer.Write((Int16)0);
                        writer.Write((Int32)0);
                        writer.Write((Int16)this.RPN.Length);
                        writer.Write(this.RPN);
                    }
                    else
                    {
                        writer.Write(Functions.ValidValueOfFormula(Value.ToString()));
                        writer.Write((Int16)0);
                        writer.Write((Int32)0);
                        writer.Write((Int16)this.RPN.Length);
                        writer.Write(this.RPN);

                        writer.NotCryptedWrite((Int16)BIFF8Types.STRING);
                        byte[] StringBytes = StringFactory.GetUnicodeBytes(Value.ToString(), TypeOfInputString.FormulaOrSST);
                        writer.NotCryptedWrite((Int16)StringBytes.Length);
                        writer.Write(StringBytes);
                    }
                    break;
                case TypeOfCells.Blank:
                    writer.NotCryptedWrite((Int16)BIFF8Types.BLANK);
                    writer.NotCryptedWrite((Int16)6);
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    break;
                case TypeOfCells.BoolErr:
                case TypeOfCells.Boolean:
                    writer.NotCryptedWrite((Int16)BIFF8Types.BOOLERR);
                    writer.NotCryptedWrite((Int16)8);
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    bool ret;
                    // bool.TryParse accepts "True" and "False" in any case. The byte after the
                    // value is 0 for a boolean and 1 for an error id from ErrorType.
                    if (bool.TryParse(_Value.ToString(), out ret))
                    {
                        if (ret.ToString() == bool.TrueString)
                            writer.Write((byte)1);
                        else
                            writer.Write((byte)0);
                        writer.Write((byte)0);
                    }
                    else
                    {
                        writer.Write(ErrorType.GetIdOfError(_Value.ToString()));
                        writer.Write((byte)1);
                    }
                    break;
                case TypeOfCells.Hyperlink:
                    // A hyperlink writes its label record first, then the link record. String
                    // lengths count two bytes per character plus 6 for each string.
                    int DescrLength = 0;
                    int TotalLength = 0;
                    writer.NotCryptedWrite((Int16)BIFF8Types.LABEL_SST);
                    writer.NotCryptedWrite((Int16)10);
                    writer.Write((Int16)CellIndex.RowIndex);
                    writer.Write((Int16)CellIndex.ColumnIndex);
                    writer.Write(this._CellStyle.IndXF);
                    writer.Write(IndSst);
                    writer.NotCryptedWrite((Int16)BIFF8Types.HLINK);
                    if (Hyperlink.Description != null)
                        DescrLength = Hyperlink.Description.Length * 2 + 6;
                    TotalLength = DescrLength + Hyperlink.Link.Length * 2 + 6;
                    if (Hyperlink.TypeOfLink == TypeOfHyperlink.BOOKMARK)
                    {
                        writer.NotCryptedWrite((Int16)(32 + TotalLength));
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write(Hyperlink.StreamVersion);
                        writer.Write(2);
                        writer.Write(28);
                        // The description is written only when present, and the length above
                        // counted it the same way.
                        if (Hyperlink.Description != null)
                            writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Description, TypeOfInputString.Description)); //Display text
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Link, TypeOfInputString.Description)); //The actual reference
                    }                                                                                               //to the bookmark
                    else
                    {
                        writer.NotCryptedWrite((Int16)(72 + TotalLength));
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write(Hyperlink.StreamVersion);
                        writer.Write(2);
                        // The flag word written here differs depending on whether a description
                        // follows.
                        if (Hyperlink.Description != null)
                        {
                            writer.Write(23);
                            writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Description, TypeOfInputString.Description)); //Display text
                        }
                        else
                            writer.Write(3);
                        writer.Write(Hyperlink.MonikerGuid);
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Link, TypeOfInputString.Link)); //The actual reference
                        // A fixed 24-byte block closes the link record.
                        writer.Write(new byte[]{
                        0x79, 0x58, 0x81, 0xF4, 0x3B, 0x1D, 0x7F, 0x48,
                        0xAF, 0x2C, 0x82, 0x5D, 0xC4, 0x85, 0x27, 0x63,
                        0x00, 0x00, 0x00, 0x00, 0xA5, 0xAB, 0x00, 0x00});
                    }
                    // A tooltip adds its own record. Its body repeats the record type before the
                    // range and the null-terminated text.
                    if (Hyperlink.Tooltip != null)
                    {
                        writer.NotCryptedWrite((Int16)BIFF8Types.HLINKTOOLTIP);
                        TotalLength = 12 + Hyperlink.Tooltip.Length * 2;
                        writer.NotCryptedWrite((Int16)TotalLength);
                        writer.Write((Int16)BIFF8Types.HLINKTOOLTIP);
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.RowIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write((Int16)CellIndex.ColumnIndex);
                        writer.Write(StringFactory.GetUnicodeBytes(Hyperlink.Tooltip, TypeOfInputString.NullTerminated));
                    }
                    break;
            }
        }
        /// <summary>
        /// Builds the XML "c" element for this cell. The "r" reference is one-based, so row 0 and
        /// column 0 are passed on as 1 and 1. "s" is the style index, and GetCellType adds "t". A
        /// Blank cell closes at once; other types get an "f" for formulas and a "v" whose form
        /// matches the chosen "t".
        /// </summary>
        internal string CreateTagCell()
        {
            StringBuilder ans = new StringBuilder();
            // The switch to BoolErr changes the cell itself, before GetCellType reads the type.
            if (this._CellType == TypeOfCells.Boolean)
                this._CellType = TypeOfCells.BoolErr;
            ans.Append("<c r=\"" + ExcelColumn.ColumnIndexToName(this._CellIndex.ColumnIndex + 1) + (this._CellIndex.RowIndex + 1) + "\" ");
            ans.Append("s=\"" + this._CellStyle.IndXF.ToString() + "\" "+GetCellType());
            if (_CellType != TypeOfCells.Blank)
            {
                ans.Append(">");
                if (_CellType == TypeOfCells.Formula)
                {
                    string tag_f = "";
                    // When the tokens cannot be turned back into text, the formula is written as
                    // NA() and the cached value becomes "#N/A".
                    try
                    {
                        tag_f = FormulaParser.RPNToString(this._RPN, ParentWsheet.ParentWbook);
                    }
                    catch
                    {
                        tag_f = "NA()";
                        _Value = "#N/A";
                    }
                    // Semicolons between arguments become commas in the XML text.
                    tag_f = tag_f.Replace(';', ',');
                    ans.Append("<f>" + this.XmlValidateString(tag_f) + "</f>");
                    // Numbers are written with en-US rules, so the decimal point is '.'.
                    if (Functions.IsDouble(_Value))
                        ans.Append("<v>" + Convert.ToDouble(_Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                    else if (Functions.IsBool(_Value.ToString()))
                    {
                        if (this.Value.ToString() == "True")
                            ans.Append("<v>1</v>");
                        else
                            ans.Append("<v>0</v>");
                    }
                    else
                        ans.Append("<v>" + this.XmlValidateString(_Value.ToString()) + "</v>");
                }
                if (_CellType == TypeOfCells.LabelSST || _CellType == TypeOfCells.Hyperlink)
                {
                    ans.Append("<v>" + this.IndSst.ToString() + "</v>");
                }
                else if (_CellType == TypeOfCells.RK || _CellType == TypeOfCells.Number)
                {
                    // Infinity and NaN are written as "#NUM!", which matches the t="e" that
                    // GetCellType gives them.
                    if (double.IsInfinity(Convert.ToDouble(_Value, new CultureInfo("en-US", false))) || 
                        double.IsNaN(Convert.ToDouble(_Value, new CultureInfo("en-US", false))))
                        ans.Append("<v>#NUM!</v>");
                    else
                        ans.Append("<v>" + Convert.ToDouble(_Value, new CultureInfo("en-US", false)).ToString(new CultureInfo("en-US", false)) + "</v>");
                }
                else if (_CellType == TypeOfCells.BoolErr)
                {
                    // TRUE in any case writes 1, an error keeps its code, and anything else writes
                    // 0.
                    if (this.Value.ToString().ToUpper() == "TRUE")
                        ans.Append("<v>1</v>");
                    else if (Functions.IsError(_Value))
                        ans.Append("<v>" + _Value.ToString() + "</v>");
                    else
                        ans.Append("<v>0</v>");
                }
                ans.Append("</c>");
            }
            else
                ans.Append(" />");
            return ans.ToString();
        }
        /// <summary>
        /// Returns the "t" attribute with a trailing space, or empty text for plain numbers and for
        /// unlisted types such as Blank. Its tests mirror the ones CreateTagCell uses to write "v".
        /// </summary>
        private string GetCellType()
        {
            switch (_CellType)
            {
                case TypeOfCells.LabelSST:
                case TypeOfCells.Hyperlink:
                    return "t=\"s\" ";
                case TypeOfCells.BoolErr:
                    if (Functions.IsError(_Value))
                        return "t=\"e\" ";
                    else
                        return "t=\"b\" ";
                case TypeOfCells.Number:
                case TypeOfCells.RK:
                    if (double.IsInfinity(Convert.ToDouble(_Value, new CultureInfo("en-US", false))) ||
                        double.IsNaN(Convert.ToDouble(_Value, new CultureInfo("en-US", false))))
                        return "t=\"e\" ";
                    else
                        return String.Empty;
                case TypeOfCells.Formula:
                    if (Functions.IsDouble(_Value))
                        return String.Empty;
                    else if (Functions.IsBool(_Value.ToString()))
                        return "t=\"b\" ";
                    else if (Functions.IsError(_Value))
                        return "t=\"e\" ";
                    else
                        return "t=\"str\" ";
            }
            return String.Empty;
        }
        /// <summary>
        /// Escapes &amp;, ", &lt; and &gt;. '&amp;' goes first so the entities added afterwards are
        /// not escaped again: "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c".
        /// </summary>
        private string XmlValidateString(string inputString)
        {
            string result = inputString.Replace("&", "&amp;");
            result = result.Replace("\"", "&quot;");
            result = result.Replace("<", "&lt;");
            result = result.Replace(">", "&gt;");
            return result;
        }
    }
}
