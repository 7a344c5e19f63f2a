/*
 * Builds the two-corner cell anchor that places a picture on a worksheet. Each corner holds a
 * column, a row and two offsets, either all zero or read from the xdr:col, xdr:colOff, xdr:row and
 * xdr:rowOff children of a drawing XML node. Internal indexers read the corners by position (0 =
 * From, 1 = To) and each corner's four raw values by position. The public offset properties scale
 * the stored raw offsets by 9525 in both directions, while Column and Row pass through unchanged.
 */
using System;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Defines the anchor of picture.
    /// </summary>
    public class ExcelCellAnchor
    {
        /// <summary>
        /// Starts as ExcelPictureAnchor.TwoCell ("twoCell"); the internal setter stores any string
        /// without checking it.
        /// </summary>
        private String _EditAs;
        private ExcelCellAnchorAddress _From;
        private ExcelCellAnchorAddress _To;

        /// <summary>
        /// Both corners start at column 0, row 0, with zero offsets.
        /// </summary>
        public ExcelCellAnchor()
        {
            _EditAs = ExcelPictureAnchor.TwoCell;
            _From = new ExcelCellAnchorAddress();
            _To = new ExcelCellAnchorAddress();
        }

        /// <summary>
        /// Index 0 gives From and 1 gives To; anything else, negative included, throws. The
        /// returned object is the anchor's own corner, so changes made through it change the
        /// anchor.
        /// </summary>
        internal ExcelCellAnchorAddress this[Int32 Index]
        {
            get
            {
                if (Index == 0) return _From;
                else if (Index == 1) return _To;
                else throw new ArgumentOutOfRangeException("Index is less than zero or index is equal to or greater 1.");
            }
        }

        /// <summary>
        /// Gets state of editing at.
        /// </summary>
        internal String EditAs
        {
            get
            {
                return _EditAs;
            }
            set
            {
                _EditAs = value;
            }
        }

        #region Public properties
        /// <summary>
        /// Gets the top-left corner begin of picture.
        /// </summary>
        public ExcelCellAnchorAddress From
        {
            get
            {
                return _From;
            }
            // Replacing the corner object leaves any reference obtained earlier pointing at the
            // old address.
            internal set
            {
                _From = value;
            }
        }

        /// <summary>
        /// Gets the bottom-right corner begin of picture.
        /// </summary>
        public ExcelCellAnchorAddress To
        {
            get
            {
                return _To;
            }
            internal set
            {
                _To = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Defines the cell anchor address.
    /// </summary>
    public class ExcelCellAnchorAddress
    {
        /// <summary>
        /// Offsets are kept raw, as parsed or as already multiplied by 9525; only the public
        /// properties convert them.
        /// </summary>
        private Int32 _Column;
        private Int32 _ColumnOffset;
        private Int32 _Row;
        private Int32 _RowOffset;

        internal ExcelCellAnchorAddress()
        {
            _Column = 0;
            _ColumnOffset = 0;
            _Row = 0;
            _RowOffset = 0;
        }

        /// <summary>
        /// Every field is zeroed first, so a missing child tag leaves its value at 0. Children with
        /// other names are ignored, and a repeated tag overwrites the earlier value. Non-integer
        /// text throws ExcelDataFormatException.
        /// </summary>
        internal ExcelCellAnchorAddress(XmlNode XmlAnchorAddress)
        {
            _Row = 0;
            _RowOffset = 0;
            _Column = 0;
            _ColumnOffset = 0;
            XmlNodeList children = XmlAnchorAddress.ChildNodes;

            // Names are matched as exact strings including the "xdr:" prefix, so the same element
            // under another prefix is skipped.
            foreach (XmlNode attr in children)
            {
                switch (attr.Name)
                {
                    case "xdr:col":
                        if (Int32.TryParse(attr.InnerText, out _Column) == false) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + attr.InnerText + ".");
                        break;
                    case "xdr:colOff":
                        if (Int32.TryParse(attr.InnerText, out _ColumnOffset) == false) throw new ExcelDataFormatException("Incorrect value of xdr:colOff - tag. Value of xdr:colOff = " + attr.InnerText + ".");
                        break;
                    case "xdr:row":
                        if (Int32.TryParse(attr.InnerText, out _Row) == false) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + attr.InnerText + ".");
                        break;
                    case "xdr:rowOff":
                        if (Int32.TryParse(attr.InnerText, out _RowOffset) == false) throw new ExcelDataFormatException("Incorrect value of xdr:col - tag. Value of xdr:col = " + attr.InnerText + ".");
                        break;
                }
            }
        }

        /// <summary>
        /// Order is 0 column, 1 column offset, 2 row, 3 row offset. The offsets are the raw values,
        /// not divided by 9525.
        /// </summary>
        internal Int32 this[Int32 Index]
        {
            get
            {
                switch (Index)
                {
                    case 0: return _Column;
                    case 1: return _ColumnOffset;
                    case 2: return _Row;
                    case 3: return _RowOffset;
                    default: throw new ArgumentOutOfRangeException("Index is less than zero or index is equal to or greater 3.");
                }
            }
        }

        #region Public properties
        /// <summary>
        /// Gets the column.
        /// </summary>
        public Int32 Column
        {
            get { return _Column; }
            internal set { _Column = value; }
        }
        /// <summary>
        /// Gets the column offset.
        /// </summary>
        public Int32 ColumnOffset
        {
            // Integer division drops the remainder. Raw 19050 reads as 2, and raw 20000 also reads
            // as 2. Setting 2 stores 19050. Inputs above 225457 exceed the Int32 range once
            // multiplied.
            get { return _ColumnOffset / 9525; }
            internal set { _ColumnOffset = value * 9525; }
        }

        /// <summary>
        /// Gets the row.
        /// </summary>
        public Int32 Row
        {
            get { return _Row; }
            internal set { _Row = value; }
        }
        /// <summary>
        /// Gets the row offset.
        /// </summary>
        public Int32 RowOffset
        {
            // Uses the same scaling as ColumnOffset. A value set here reads back unchanged, but a
            // parsed raw value that is not a multiple of 9525 loses its remainder when read.
            get { return _RowOffset / 9525; }
            internal set { _RowOffset = value * 9525; }
        }
        #endregion

    }
}
