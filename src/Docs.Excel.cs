/*
 * Models four parts of a worksheet: a column, a header or footer, the window panes and a row. Each
 * part reads itself from a BIFF8 record's data (and a row also from an XML row node), and writes
 * itself back either as a binary record through WorkbookWriter or as an XML fragment. A column
 * stores no cells of its own: it reads its width, hidden flag and style from the worksheet's
 * column descriptors, and gathers its cells by scanning the rows. A row owns a sorted list of
 * cells keyed by column index, and its insert and remove operations keep each key equal to the
 * cell's own column index. A sheet's header and footer share their first-page and odd/even flags,
 * so setting a flag on one also sets it on the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Drawing;
using System.IO.Compression;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// A handle to one column of a worksheet that holds only the index and the parent sheet, so
    /// every property reads or writes state kept by the worksheet.
    /// </summary>
    public class ExcelColumn
    {
        internal int ColumnIndex;
        private ExcelWorksheet ParentWsheet;

        internal ExcelColumn(int ColumnIndex, ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            this.ColumnIndex = ColumnIndex;
        }

        /// <summary>
        /// Draws nothing. Each cell's formatted value is measured in that cell's own font name and
        /// size on the Graphics of a 1x1 bitmap, and Width is set to the largest measured width.
        /// </summary>
        public void Autofit()
        {
            int MaxWidth = 0;

            SizeF _MeasuredText;
            Font _FontForMeasure;


            Bitmap _img = new Bitmap(1, 1);
            Graphics _g = Graphics.FromImage(_img);

            // Rows are visited from 0 up to, but not including, _Rows.LastRow.
            for (int i = 0; i < ParentWsheet._Rows.LastRow; i++)
            {
                
                _FontForMeasure = new Font(ParentWsheet.Cells[i, ColumnIndex].Style.Font.Name, (float)ParentWsheet.Cells[i, ColumnIndex].Style.Font.Size);
                _MeasuredText = _g.MeasureString(ParentWsheet.Cells[i, ColumnIndex].ValueWithFormat(), _FontForMeasure);
                _FontForMeasure.Dispose();
                // The cast truncates, so a measured width of 57.9 is stored as 57.
                if (_MeasuredText.Width > MaxWidth)
                    MaxWidth = (int)_MeasuredText.Width;
            }
            _g.Dispose();
            _img.Dispose();
            // When no row is visited, MaxWidth stays 0 and the column width is set to 0.
            Width = MaxWidth;
        }
        public int Index
        {
            get { return ColumnIndex; }

        }
        public int Width
        {
            get
            {
                return ParentWsheet.ColumnWidths.GetColumnWidth(ColumnIndex);
            }
            set
            {
                ParentWsheet.ColumnWidths.SetColumnWidth(ColumnIndex, value);
            }
        }

        public bool Hidden
        {
            get
            {
                // The descriptor stores the flag as an integer, so only 1 reads as hidden and any
                // other value reads as visible.
                return ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).Hidden == 1 ? true : false;
            }
            set
            {
                ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).Hidden = value ? 1 : 0;
            }
        }

        public ExcelCellRange Cells
        {
            get
            {
                // Builds a one-column range keyed by row index, using every existing cell of every
                // row whose column matches. A row's cells are keyed by column, so each row adds at
                // most one entry.
                SortedList<int, BasicExcelCell> Cells1D = new SortedList<int, BasicExcelCell>();
                ExcelRow[] Rows = ParentWsheet.Rows.GetRows();
                foreach (ExcelRow Row in Rows)
                {
                    BasicExcelCell[] Cells = Row.GetCells();
                    foreach (BasicExcelCell Cell in Cells)
                    {
                        if (Cell._CellIndex.ColumnIndex == ColumnIndex)
                            Cells1D.Add(Row.RowIndex, Row[ColumnIndex]);
                    }
                }
                return new ExcelCellRange(ParentWsheet, this.Style.BasicStyle, ColumnIndex, Cells1D, false);
            }
        }

        public ExcelCellStyle Style
        {
            get
            {
                // A new ExcelCellStyle wraps the descriptor's ColumnStyle on every call.
                return new ExcelCellStyle(ParentWsheet.ColumnWidths.GetColumnDescriptor(ColumnIndex).ColumnStyle);
            }

        }

        /// <summary>
        /// Метод для перевода индекса столбца в название (букву).
        /// </summary>
        /// <param name="Index">Индекс столбца. Индекс должен быть меньше 16384 и больше 0.</param>
        /// <returns>Буква соответствующая столбцу.</returns>
        public static string ColumnIndexToName(int Index)
        {
            // The index is 1-based. For 27, the decrement gives 26 and firstindex is 1, so the
            // result is ColumnIndexToName(1) + "A" = "AA". For 53 it gives "BA", and for 16384 it
            // gives "XFD".
            if (Index < 0 || Index > 16384)
                throw new ExcelColumnIndexException("Incorrect index of column.");
            char[] _Letter = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            Index--;
            int firstindex = Index / 26;
            if (firstindex > 0)
                return ColumnIndexToName(firstindex) + _Letter[Index % 26].ToString();
            else return _Letter[Index % 26].ToString();
        }
        /// <summary>
        /// Метод для получения индекса столбца по его имени.
        /// Заглавные и строчные буквы считаются идентичными.
        /// </summary>
        /// <param name="Name">Буквенное имя колонки.</param>
        /// <returns>Индекс колонки.</returns>
        public static int ColumNameToIndex(string Name)
        {
            // Returns a 0-based index, offset by one from ColumnIndexToName: "A" gives 0, and "AA"
            // gives (0+1)*26+0 = 26. 65 is the character code of 'A'. An empty name throws
            // IndexOutOfRangeException at [0].
            int Index = Name.ToUpper()[0] - 65;
            for (int i = 1; i < Name.Length; i++)
            {
                Index = (Index + 1) * 26;
                Index += Name.ToUpper()[i] - 65;
            }
            return Index;
        }
    }



    /// <summary>
    /// Этот класс представляет собой колонтитул.
    /// </summary>
    public class ExcelHeaderFooter
    {

        /// <summary>
        /// Chooses both the BIFF record id written by WriteTo and the "Header"/"Footer" part of the
        /// XML tag names.
        /// </summary>
        private bool IsHeader;
        private string FirstPage;
        private string OddPage;
        private string EvenPage;

        /// <summary>
        /// These are fields rather than properties, so the sibling object can set them directly
        /// without running its own setter again.
        /// </summary>
        internal bool DifferentFirst;
        internal bool DifferentOddEven;

        private ExcelWorksheet ParentWsheet;




        internal ExcelHeaderFooter(ExcelWorksheet ParentWorksheet, bool IsHeader)
        {
            DifferentFirst = false;
            DifferentOddEven = false;
            FirstPage = "";
            OddPage = "";
            EvenPage = "";
            this.IsHeader = IsHeader;
            ParentWsheet = ParentWorksheet;
        }
        /// <summary>
        /// The header flag is set only when the record id equals HEADER, so any other id leaves the
        /// object as a footer. Any read failure is rethrown as ExcelDataFormatException, and
        /// ParentWsheet is assigned only after a successful read.
        /// </summary>
        internal ExcelHeaderFooter(ExcelWorksheet ParentWorksheet, GenericBiff Biff)
        {

            DifferentFirst = false;
            DifferentOddEven = false;
            FirstPage = "";
            OddPage = "";
            EvenPage = "";
            try
            {
                if (Biff.Id == (int)BIFF8Types.HEADER)
                    IsHeader = true;

                MemoryStream _stream = new MemoryStream(Biff.Data);
                BinaryReader _reader = new BinaryReader(_stream);
                // Only the odd-page (default) string is read. Empty record data leaves all three strings
                // empty.
                if (_stream.Length > 0)
                    OddPage = StringFactory.ReadComplexString(_reader);
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of Header.", ex);
            }
            ParentWsheet = ParentWorksheet;


        }

        /// <summary>
        /// Строка первой страницы.
        /// </summary>
        public string FirstPageString
        {
            get { return FirstPage; }
            set { FirstPage = value; }
        }

        /// <summary>
        /// Строка страницы по умолчанию (Нечетной).
        /// </summary>
        public string DefaultString
        {
            get { return OddPage; }
            set { OddPage = value; }
        }
        /// <summary>
        /// Строка четной страницы.
        /// </summary>
        public string EvenPageString
        {
            get { return EvenPage; }
            set { EvenPage = value; }
        }

        internal bool HasHeaderFooter
        {
            get
            {
                // True as soon as any one of the three page strings is non-empty.
                if (FirstPage != "" || OddPage != "" || EvenPage != "")
                    return true;
                return false;
            }

        }

        /// <summary>
        /// Получить или задать значение, определяющее, будут ли колонтитулы по-разному выглядить на первой странице.
        /// </summary>
        public bool IsDifferentFirst
        {
            get { return DifferentFirst; }
            set
            {
                // Copies the value into the sibling's field (footer for a header, header for a
                // footer), so both parts of a sheet keep the same first-page setting.
                if (IsHeader)
                    ParentWsheet._Footer.DifferentFirst = value;
                else
                    ParentWsheet._Header.DifferentFirst = value;
                DifferentFirst = value;
            }
        }

        /// <summary>
        /// Получить или задать значение, определяющее, будут ли колонтитулы по-разному выглядить на четных и нечетных страницах.
        /// </summary>
        public bool IsDifferentOddEven
        {
            get { return DifferentOddEven; }
            set
            {
                // Keeps the odd/even setting equal on the header and the footer, in the same way
                // as IsDifferentFirst.
                if (IsHeader)
                    ParentWsheet._Footer.DifferentOddEven = value;
                else
                    ParentWsheet._Header.DifferentOddEven = value;
                DifferentOddEven = value;
            }
        }

        internal ExcelWorksheet ParentWorksheet
        {
            get { return ParentWsheet; }
        }

      

        internal void WriteTo(WorkbookWriter writer)
        {
            // A header is written with the HEADER id and a footer with the literal id 21. The id
            // and the length use NotCryptedWrite and the body uses Write, the same split that
            // ExcelPanes and ExcelRow use.
            if (IsHeader)
                writer.NotCryptedWrite((short)BIFF8Types.HEADER);
            else
                writer.NotCryptedWrite((short)21);
            // The record length counts two bytes per character plus three, so "Page" gives 11. It
            // has to match what GetUnicodeBytes writes. Only the odd-page string goes into the
            // binary record.
            writer.NotCryptedWrite((short)(OddPage.Length * 2 + 3));
            writer.Write(StringFactory.GetUnicodeBytes(OddPage, TypeOfInputString.FormulaOrSST));
        }

        /// <summary>
        /// "odd" and "even" select those strings, and any other value, "first" included, produces
        /// the first-page element. For a header with DefaultString "A&amp;B", "odd" gives
        /// "&lt;oddHeader&gt;A&amp;amp;B&lt;/oddHeader&gt;".
        /// </summary>
        internal string CreateHeaderFooterTag(string type)
        {
            StringBuilder _sb = new StringBuilder();
            string HeaderOrFooter;
            if (IsHeader)
                HeaderOrFooter = "Header";
            else HeaderOrFooter = "Footer";
            if (type == "odd")
            {
                return "<odd" + HeaderOrFooter + ">" + XmlValidateString(OddPage) + "</odd" + HeaderOrFooter + ">";
            }
            else if (type == "even")
            {
                return "<even" + HeaderOrFooter + ">" + XmlValidateString(EvenPage) + "</even" + HeaderOrFooter + ">";
            }
            else
            {
                return "<first" + HeaderOrFooter + ">" + XmlValidateString(FirstPage) + "</first" + HeaderOrFooter + ">";
            }
        }
        private string XmlValidateString(string inputString)
        {
            // & must be replaced first, or the ampersands added by the later replacements would be
            // escaped again as &amp;quot; and so on. The input must not be null.
            string s = inputString.Replace("&", "&amp;");
            s = s.Replace("\"", "&quot;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            return s;
        }
    }

    /// <summary>
    /// Holds the split of a sheet's window into panes: column and row split counts, the top-left
    /// cell and the active pane. These map to a BIFF PANE record and to XML pane values.
    /// </summary>
    public class ExcelPanes
    {

        private ExcelWorksheet parentWorksheet;
        internal int _xSPlit;
        internal int _ySplit;
        internal string _TopLeftCell;
        internal TypeOfActivePane _ActivePane;
        internal bool isFrozen;

        /// <summary>
        /// Defaults to no split, top-left cell "A1", the top-left pane active and no frozen pane.
        /// </summary>
        internal ExcelPanes(ExcelWorksheet parentWorksheet)
        {
            this.parentWorksheet = parentWorksheet;
            isFrozen = false;
            _xSPlit = 0;
            _ySplit = 0;
            _TopLeftCell = "A1";
            _ActivePane = TypeOfActivePane.TopLeft;
        }

        /// <summary>
        /// Any PANE record read here marks the panes as frozen. The record holds four 16-bit values
        /// followed by the active-pane byte.
        /// </summary>
        internal ExcelPanes(GenericBiff Biff, ExcelWorksheet parentWorksheet)
        {
            this.parentWorksheet = parentWorksheet;
            isFrozen = true;
            _ActivePane = TypeOfActivePane.TopLeft;
            try
            {
                MemoryStream _stream = new MemoryStream(Biff.Data);
                BinaryReader _reader = new BinaryReader(_stream);
                _xSPlit = _reader.ReadInt16();
                _ySplit = _reader.ReadInt16();
                int topRow = _reader.ReadInt16();
                int leftCol = _reader.ReadInt16();
                // The stored top row and left column are 0-based, so 1 is added to both. A top row
                // of 2 and a left column of 1 give "B3".
                _TopLeftCell = ExcelColumn.ColumnIndexToName(leftCol+1) + (topRow + 1).ToString();
                byte pnnAct = _reader.ReadByte();

                // The meaning of the pane byte depends on which split is non-zero. With only a row
                // split, 3 means top-left and any other value means bottom-left. When both splits
                // are 0, the pane stays TopLeft whatever the byte.
                if (_xSPlit == 0 && _ySplit > 0)
                {
                    if (pnnAct == 3)
                        _ActivePane = TypeOfActivePane.TopLeft;
                    else
                        _ActivePane = TypeOfActivePane.BottomLeft;
                }
                else if (_xSPlit > 0 && _ySplit == 0)
                {
                    if (pnnAct == 3)
                        _ActivePane = TypeOfActivePane.TopLeft;
                    else _ActivePane = TypeOfActivePane.TopRight;
                }
                else if (_xSPlit > 0 && _ySplit > 0)
                {
                    // With both splits the codes are 0 bottom-right, 1 top-right, 2 bottom-left,
                    // and anything else top-left. These are the same codes WriteTo emits.
                    if (pnnAct == 0)
                        _ActivePane = TypeOfActivePane.BottomRight;
                    else if (pnnAct == 1)
                        _ActivePane = TypeOfActivePane.TopRight;
                    else if (pnnAct == 2)
                        _ActivePane = TypeOfActivePane.BottomLeft;
                    else _ActivePane = TypeOfActivePane.TopLeft;
                }
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of window panes.", ex);
            }
        }

        public int FrozenRow
        {
            get { return _ySplit; }
            set
            {
                // A negative value is rejected. Any accepted value, 0 included, rebuilds
                // TopLeftCell from both current split counts and marks the pane as frozen.
                if (value < 0)
                    throw new ArgumentException("Value of frozen row must be greater or equal zero.");
                _ySplit = value;
                _TopLeftCell = new ExcelCellAddress(_ySplit, _xSPlit, 0).ToString();
                isFrozen = true;
            }
        }
        public int FrozenColumn
        {
            get { return _xSPlit; }
            set
            {
                // Rejects negatives and rebuilds TopLeftCell in the same way as FrozenRow, so the
                // two setters can be called in either order.
                if (value < 0)
                    throw new ArgumentException("Value of frozen column must be greater or equal zero.");
                _xSPlit = value;
                _TopLeftCell = new ExcelCellAddress(_ySplit, _xSPlit, 0).ToString();
                isFrozen = true;
            }
        }
        public string TopLeftCell
        {
            get { return _TopLeftCell; }
            internal set { _TopLeftCell = value; }
        }
        public TypeOfActivePane ActivePane
        {
            get { return _ActivePane; }
            set { _ActivePane = value; }
        }
        public bool IsFrozenPane
        {
            get { return isFrozen; }
            set { isFrozen = value; }
        }

        internal string GetActivePane()
        {
            // Gives the lower-camel pane names used in XML. TopLeft and any unlisted value give
            // "topLeft".
            switch (_ActivePane)
            {
                case TypeOfActivePane.BottomLeft:
                    return "bottomLeft";
                case TypeOfActivePane.BottomRight:
                    return "bottomRight";
                case TypeOfActivePane.TopRight:
                    return "topRight";
                default:
                    return "topLeft";
            }
        }

        /// <summary>
        /// Writes a 10-byte body: four 16-bit values, the active-pane code and a closing zero byte.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)(BIFF8Types.PANE));
            writer.NotCryptedWrite((short)10);

            writer.Write((short)_xSPlit);
            writer.Write((short)_ySplit);
            // The top row and left column fields are filled from the split counts themselves.
            // _TopLeftCell is not used in the binary record.
            writer.Write((short)_ySplit);
            writer.Write((short)_xSPlit);
            // For non-negative splits the four conditions exclude one another, so exactly one
            // branch writes the pane code and the body stays 10 bytes.
            if (_xSPlit == 0 && _ySplit == 0)
            {
                writer.Write((byte)3);
            }
            else if (_xSPlit == 0 && _ySplit > 0)
            {
                // With only a row split, BottomLeft is written as 2 and every other pane as 3. The
                // reading constructor maps 3 back to TopLeft.
                if (_ActivePane == TypeOfActivePane.BottomLeft)
                    writer.Write((byte)2);
                else
                    writer.Write((byte)3);
            }
            if (_xSPlit > 0 && _ySplit == 0)
            {
                if (_ActivePane == TypeOfActivePane.TopRight)
                    writer.Write((byte)1);
                else
                    writer.Write((byte)3);
            }
            if (_xSPlit > 0 && _ySplit > 0)
            {
                if (_ActivePane == TypeOfActivePane.BottomRight)
                    writer.Write((byte)0);
                else if (_ActivePane == TypeOfActivePane.TopRight)
                    writer.Write((byte)1);
                else if (_ActivePane == TypeOfActivePane.BottomLeft)
                    writer.Write((byte)2);
                else writer.Write((byte)3);
            }
            // The closing byte completes the 10 bytes declared in the header.
            writer.Write((byte)0);
        }
    }

    /// <summary>
    /// Класс, представляющий строку в книге Excel. 
    /// </summary>
    public class ExcelRow
    {
        /// <summary>
        /// RowIndex is 0-based. The XML constructor subtracts 1 from the r attribute and
        /// CreateTagRow adds it back.
        /// </summary>
        internal int RowIndex;
        internal int FirstCol;
        internal int LastCol;
        // Height of row (in twips = 1/20 of point);
        // For empty row with default height: 0x00FF if not Options.FlagStdHeight
        internal int RowHeight;

        // Optimizer entry on row height
        internal int Optimizer;

        // Option flags
        internal RowOptionFlags Options;

        internal const int TWIPS_PER_POINT = 20;

        /// <summary>
        /// Keyed by column index. Every key must equal the cell's _CellIndex.ColumnIndex, because
        /// InsertCell, RemoveCell and the indexer setter rely on that match.
        /// </summary>
        private SortedList<int, BasicExcelCell> ExcelCells;

        // For written XF, if (Options.Formatted)
        internal short IndXF;
        /// <summary>
        /// The XF given to cells that the indexer creates on demand.
        /// </summary>
        private XF RowXf;

        private ExcelWorksheet ParentWsheet;
        private ExcelCellStyle RowStyle;

        /// <summary>
        /// Creates an empty row with the same default height, option flags and dimension columns as
        /// the XML constructor. Its style comes from the sheet's XFEmptyCell.
        /// </summary>
        internal ExcelRow(int RowIndex, ExcelWorksheet Wsheet)
        {
            ParentWsheet = Wsheet;
            this.RowIndex = RowIndex;

            // Default row dimensions
            FirstCol = Wsheet.Dimension.FirstColumn;
            LastCol = Wsheet.Dimension.LastColumn;
            RowHeight = 0x00FF;
            Optimizer = 0;
            Options = new RowOptionFlags(0x0140);

            RowXf = Wsheet.XFEmptyCell;


            RowStyle = new ExcelCellStyle(new BasicExcelCellStyle(RowXf, new BasicExcelCell(ParentWsheet)));

            ExcelCells = new SortedList<int, BasicExcelCell>();
        }

        internal ExcelRow(GenericBiff Biff, ExcelWorksheet Wsheet, XFCollection XfCollection)
        {

            try
            {
                Stream _stream = new MemoryStream(Biff.Data);
                BinaryReader _reader = new BinaryReader(_stream);
                ParentWsheet = Wsheet;

                // First 16 bytes
                RowIndex = _reader.ReadUInt16();
                // The first and last column fields are read only to advance the stream. The row
                // takes both values from the sheet's Dimension instead.
                _reader.ReadInt16();
                FirstCol = ParentWsheet.Dimension.FirstColumn;
                _reader.ReadInt16();
                LastCol = ParentWsheet.Dimension.LastColumn;
                // Only the low 15 bits are kept as the height, so 0x812C becomes 0x012C, which is
                // 300 twips.
                RowHeight = _reader.ReadInt16() & 0x7FFF;
                // This 16-bit field is skipped, and the next one is kept as Optimizer.
                _reader.ReadInt16();
                Optimizer = _reader.ReadInt16();
                this.Options = new RowOptionFlags(_reader.ReadInt16());

                if (this.Options.Formatted)
                {
                    // The XF index is present only when the Formatted flag is set, and only its
                    // low 12 bits are kept, so 0x100F gives 15. Without the flag IndXF stays 0 and
                    // the row uses entry 15 of the workbook table.
                    IndXF = _reader.ReadInt16();
                    IndXF &= 0xFFF;
                    RowXf = XfCollection[IndXF];
                }
                else
                    RowXf = Wsheet.ParentWbook.XfTable[15];

                RowStyle = new ExcelCellStyle(new BasicExcelCellStyle(RowXf, new BasicExcelCell(ParentWsheet)));

                ExcelCells = new SortedList<int, BasicExcelCell>();
            }
            catch (Exception ex)
            {
                // Any read or lookup failure, for example a record shorter than the fields read,
                // is rethrown as ExcelDataFormatException.
                throw new ExcelDataFormatException("Invalid data of ExcelRow record.", ex);
            }
        }
        internal ExcelRow(XmlNode XmlRow, ExcelWorksheet Wsheet)
        {
            // A fixed en-US culture with user overrides disabled makes "15.75" parse with a dot
            // whatever the thread culture is.
            CultureInfo _NumberCultureInfo = new CultureInfo("en-US", false);
            NumberStyles _ConvertNumberStyle = NumberStyles.Any;

            ParentWsheet = Wsheet;
            RowHeight = 0x00FF;

            // Default row dimensions
            FirstCol = Wsheet.Dimension.FirstColumn;
            LastCol = Wsheet.Dimension.LastColumn;
            Optimizer = 0;
            Options = new RowOptionFlags(0x0140);
            RowXf = Wsheet.ParentWbook.XfTable[15];

            RowStyle = new ExcelCellStyle(new BasicExcelCellStyle(RowXf, new BasicExcelCell(ParentWsheet)));

            ExcelCells = new SortedList<int, BasicExcelCell>();




            XmlAttributeCollection _XmlAttrs = XmlRow.Attributes;
            foreach (XmlAttribute _attr in _XmlAttrs)
            {
                switch (_attr.Name)
                {
                    case "r":
                        if (!int.TryParse(_attr.Value, out RowIndex))
                            throw new ExcelDataFormatException("Incorrect value of r - attribute. Value of r - attribute = " + _attr.Value + ".");
                        // The r attribute is 1-based, so r="1" becomes row 0. When r is absent,
                        // RowIndex keeps its default of 0.
                        RowIndex--;
                        break;
                    case "ht":
                        float _height;
                        if (!float.TryParse(_attr.Value, _ConvertNumberStyle, _NumberCultureInfo, out _height))
                            throw new ExcelDataFormatException("Incorrect value of ht - attribute. Value of ht - attribute = " + _attr.Value + ".");
                        // Converts points to twips and truncates, so ht="15.75" gives 315.
                        RowHeight = (int)(_height * TWIPS_PER_POINT);
                        break;
                    case "s":
                        int styleIndex;
                        if (!int.TryParse(_attr.Value, out styleIndex))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute. Value of s - attribute = " + _attr.Value + ".");
                        // The style index is offset into the workbook table, so s="0" uses entry
                        // 21 and s="3" uses entry 24.
                        RowStyle = new ExcelCellStyle(new BasicExcelCellStyle(Wsheet.ParentWbook.XfTable[styleIndex+21],new BasicExcelCell(ParentWsheet)));
                        break;
                    case "hidden":
                        int hidden;
                        if (!int.TryParse(XmlBoolean.ToBit(_attr.Value), out hidden))
                            throw new ExcelDataFormatException("Incorrect value of s - attribute. Value of s - attribute = " + _attr.Value + ".");
                        // Only 1 or "true" hides the row. Any other integer or "false" shows it, and
                        // anything else throws.
                        Options.ZeroHeight = hidden == 1 ? true : false;
                        break;
                    default: break;
                }
            }
            XmlNodeList _XmlCells = XmlRow.ChildNodes;
            // Every child node becomes a cell keyed by its column. Two children for the same
            // column make SortedList.Add throw ArgumentException.
            foreach (XmlNode _node in _XmlCells)
            {
                BasicExcelCell _Cell = new BasicExcelCell(_node, ParentWsheet);

                ExcelCells.Add(_Cell._CellIndex.ColumnIndex, _Cell);
            }
        }

        /// <summary>
        /// Removes the cell at Index, then moves every later cell one column left and re-keys it.
        /// The snapshot is in ascending order, so each target key has just been freed. For cells at
        /// 1, 3 and 4, removing 3 leaves cells at 1 and 3.
        /// </summary>
        internal void RemoveCell(int Index)
        {
            ExcelCells.Remove(Index);
            BasicExcelCell[] Cells = this.GetCells();
            foreach (BasicExcelCell Cell in Cells)
            {
                if (Cell._CellIndex.ColumnIndex > Index)
                {
                    ExcelCells.Remove(Cell._CellIndex.ColumnIndex);
                    Cell._CellIndex.ColumnIndex = Cell._CellIndex.ColumnIndex-1;
                    ExcelCells[Cell._CellIndex.ColumnIndex] = Cell;
                }
            }
        }
        /// <summary>
        /// Removes the cell without shifting. Later cells keep their column numbers, which leaves a
        /// gap.
        /// </summary>
        internal void FastRemoveCell(int Index)
        {
            ExcelCells.Remove(Index);
        }

        /// <summary>
        /// Builds a new list rather than re-keying in place, so a shifted cell never lands on a key
        /// that is still taken. Cells before Index are copied, a new empty cell goes at Index, and
        /// the rest move right by one. For cells at 0, 2 and 3, inserting at 2 gives cells at 0, 2
        /// (new), 3 and 4.
        /// </summary>
        internal void InsertCell(int Index)
        {
            SortedList<int, BasicExcelCell> _NewRow = new SortedList<int, BasicExcelCell>();
            BasicExcelCell[] _Cells = this.GetCells();
            int _i = 0;
            for (; _i < _Cells.Length; _i++)
            {
                if (_Cells[_i]._CellIndex.ColumnIndex >= Index)
                    break;
                else
                    _NewRow[_Cells[_i]._CellIndex.ColumnIndex] = _Cells[_i];
            }
            // Unlike a cell made by the indexer, this cell is built without RowXf.
            BasicExcelCell _newCell = new BasicExcelCell(ParentWsheet);
            _newCell._CellIndex.RowIndex = RowIndex;
            _newCell._CellIndex.ColumnIndex = Index;
            _newCell._CellIndex.WsheetIndex = ParentWsheet.WorksheetNumber;
            _NewRow[Index] = _newCell;
            for (int _j = _i; _j < _Cells.Length; _j++)
            {
                _Cells[_j]._CellIndex.ColumnIndex = _Cells[_j]._CellIndex.ColumnIndex + 1;
                _NewRow[_Cells[_j]._CellIndex.ColumnIndex] = _Cells[_j];
            }
            ExcelCells = _NewRow;
        }

        /// <summary>
        /// Measures each cell's formatted text in its own font and sets Height to the tallest
        /// result. Wrapped text is spread over the width of the cell's column, or over the summed
        /// widths of its merged columns, and gets a quarter line of extra spacing per extra line.
        /// </summary>
        public void Autofit()
        {
            int MaxHeight = 0;
            int MergedWidth = 0;
            float Height = 0;
            float LinesCount=1;

            SizeF _MeasuredText;
            Font _FontForMeasure;

            Bitmap _img = new Bitmap(1, 1);
            Graphics _g = Graphics.FromImage(_img);

            BasicExcelCell[] _Cells = GetCells();
            for (int i = 0; i < _Cells.Length; i++)
            {
                _FontForMeasure = new Font(_Cells[i].Style.Font.Name, (float)_Cells[i].Style.Font.Size);
                 _MeasuredText = _g.MeasureString(_Cells[i].ValueWithFormat(), _FontForMeasure);
                _FontForMeasure.Dispose();
                if (_Cells[i]._CellStyle.WrapText)
                {
                    if (_Cells[i].IsMerged)
                    {
                        MergedWidth = 0;
                        for (int j = _Cells[i].MergedCells.FirstColumn; j <= _Cells[i].MergedCells.LastColumn; j++)
                            MergedWidth += ParentWsheet._Columns[j].Width;
                    }
                    else
                        MergedWidth = ParentWsheet._Columns[_Cells[i].CellIndex.ColumnIndex].Width;
                    // For a measured width of 300 in a column 100 wide, this gives 3 lines. With a
                    // line height of 15, Height becomes 45 + 2*15/4 = 52.5, which rounds to 53.
                    LinesCount = _MeasuredText.Width / MergedWidth;
                    if (LinesCount > 1)
                    {
                        // Only a fractional part of at least 0.001 counts as a partly used extra
                        // line.
                        if (LinesCount - (int)LinesCount >= 0.001)
                            LinesCount++;

                        Height = LinesCount * _MeasuredText.Height;

                        LinesCount--;
                        Height+=LinesCount*_MeasuredText.Height/4;

                        if (Height > MaxHeight)
                        {
                            MaxHeight = (int)Height;
                            if (Height - MaxHeight >= 0.5)
                                MaxHeight++;
                        }
                    }
                    else
                    {
                       
                        // Wrapped text that fits on one line is rounded half up and padded by 6,
                        // but only when it raises the current maximum.
                        if (_MeasuredText.Height > MaxHeight)
                        {
                            MaxHeight = (int)_MeasuredText.Height;
                            if (_MeasuredText.Height - MaxHeight >= 0.5)
                                MaxHeight++;
                            MaxHeight+=6;
                        }
                    }
                }
                else
                     if (_MeasuredText.Height > MaxHeight)
                    {
                        MaxHeight = (int)_MeasuredText.Height;
                        if (_MeasuredText.Height - MaxHeight >= 0.5)
                            MaxHeight++;
                    }
            }
            _g.Dispose();
            _img.Dispose();
            // A row without cells gets height 0.
            this.Height = MaxHeight;
        }

        /// <summary>
        /// Returns a copy in ascending column order, so callers such as RemoveCell and InsertCell
        /// can change ExcelCells while walking the array.
        /// </summary>
        internal BasicExcelCell[] GetCells()
        {
            IList<BasicExcelCell> _CellsCollection = ExcelCells.Values;
            BasicExcelCell[] _Cells = new BasicExcelCell[_CellsCollection.Count];
            _CellsCollection.CopyTo(_Cells, 0);
            return _Cells;
        }

        internal string CreateTagRow()
        {
            StringBuilder _Xml = new StringBuilder();
            _Xml.Append("<row");
            _Xml.Append(" r=\"" + (RowIndex + 1).ToString() + "\"");
            if (this.Options.ZeroHeight)
            {
                _Xml.Append(" hidden=\"1\"");
            }
            // The ht attribute is written only when the height differs from the 0x00FF default.
            // RowHeight 300 gives Height 20, and 20*0.75 = 15, written as ht="15". A value of 15.5
            // would round half up to 16.
            if (RowHeight != 0x00FF)
            {
                double __height = this.Height * 0.75f;

                double __intPart = Math.Truncate(__height);
                if ((__height - __intPart) >= 0.5)
                    __height++;

                _Xml.Append(" ht=\"" + Math.Truncate(__height) + "\"");
                _Xml.Append(" customHeight=\"1\"");
            }

            // A style attribute is written only for a non-zero XF index, together with
            // customFormat.
            if (RowStyle.BasicStyle.IndXF != 0)
            {
                _Xml.Append(" s=\"" + RowStyle.BasicStyle.IndXF + "\"");
                _Xml.Append(" customFormat=\"1\"");
            }
            _Xml.Append(">");
            BasicExcelCell[] _Cells = GetCells();
            for (int i = 0; i < _Cells.Length; i++)
                _Xml.Append(_Cells[i].CreateTagCell());

            _Xml.Append("</row>");
            return _Xml.ToString();
        }

        /// <summary>
        /// Optimizer is not written back, and a literal 0 stands in its place. The option flags are
        /// built with the row style's XF index, and that index is written after them.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)BIFF8Types.ROW);
            writer.NotCryptedWrite((short)16);
            writer.Write((short)RowIndex);
            writer.Write((short)FirstCol);
            writer.Write((short)LastCol);
            writer.Write((short)RowHeight);
            writer.Write(0);
            writer.Write(Options.GetOption(Style.BasicStyle.IndXF));
            writer.Write(Style.BasicStyle.IndXF);
        }
        internal BasicExcelCell this[int Index]
        {
            get
            {
                // Reading any index that has no cell creates one with RowXf and stores it, so
                // looking up a cell grows the row. IsEmpty still counts such cells as empty when
                // they keep the default style and no value.
                if (ExcelCells.ContainsKey(Index))
                    return ExcelCells[Index];
                else
                {
                    ExcelCells[Index] = new BasicExcelCell(RowXf, null, ParentWsheet, RowIndex, Index);
                    return ExcelCells[Index];
                }
            }
            set
            {
                // The Index argument is ignored. The cell is stored under its own column index,
                // which keeps the key rule of ExcelCells.
                ExcelCells[value.CellIndex.ColumnIndex] = value;
            }
        }

        /// <summary>
        /// Индекс строки.
        /// </summary>
        public int Index
        {
            get { return RowIndex; }
        }
        /// <summary>
        /// Высота строки.
        /// </summary>
        public int Height
        {
            // The inverse of the setter: 300 twips give 300/20/0.75 = 20, and the default 255
            // gives 17. The cast truncates.
            get { return (int)((RowHeight / 20d) / (0.75)); }
            // Height 20 gives 20 * 20 * 0.75 = 300 twips.
            set { RowHeight = (int)(value * TWIPS_PER_POINT*0.75); }
        }

        /// <summary>
        /// Получать или задавать значение, определяющее, должна ли строка быть скрытой.
        /// </summary>
        public bool Hidden
        {
            get { return Options.ZeroHeight; }
            set { Options.ZeroHeight = value; }
        }

        /// <summary>
        /// Диапазон ячеек этой строки.
        /// </summary>
        public ExcelCellRange Cells
        {
            get
            {
                // The row's live cell list is passed, not a copy, unlike ExcelColumn.Cells, which
                // builds a new list.
                return new ExcelCellRange(ParentWsheet, RowStyle.BasicStyle, RowIndex, ExcelCells, true);
            }
        }


        /// <summary>
        /// Получение или задание стиля строки.
        /// </summary>
        public ExcelCellStyle Style
        {
            get
            {
                return RowStyle;
            }
            set
            {
                // CreateTagRow and WriteTo read the XF index from whatever style is set here.
                RowStyle = value;
            }
        }

        /// <summary>
        /// Свойство, определяющее, пуста ли строка.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                BasicExcelCell[] Cells = this.GetCells();
                foreach (BasicExcelCell Cell in Cells)
                {
                    // The non-short-circuit | evaluates all three tests for each cell. A row is
                    // empty when every cell has the default style, no value and no merge, and a
                    // row with no cells is empty.
                    if (!Cell.Style.IsDefaultStyle | !Cell.IsEmpty | Cell.IsMerged)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// One past the highest used column: cells at 2 and 7 give 8. A row without cells gives 0.
        /// </summary>
        internal int LastCellIndex
        {
            get
            {
                BasicExcelCell[] Cells = GetCells();
                if (Cells.Length == 0)
                    return 0;
                else
                {
                    int LastIndex = Cells[Cells.Length - 1].CellIndex.ColumnIndex;
                    LastIndex++;
                    return LastIndex;
                }
            }
        }

        internal int FirstCellIndex
        {
            get
            {
                // Gives the lowest used column, or 0 for a row without cells, which looks the same
                // as a row starting at column 0.
                BasicExcelCell[] Cells = GetCells();
                if (Cells.Length == 0)
                    return 0;
                else
                    return Cells[0].CellIndex.ColumnIndex;
            }
        }
    }
}
