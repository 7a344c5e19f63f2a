using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Define a vertical page break at a specific column below a specific row.
    /// </summary>
    public struct VerticalPageBreak : IComparable<VerticalPageBreak>
    {
        #region Private Attributes
        private Int32 IndOfColumn;
        private Int32 IndOfFirstRow;
        private Int32 IndOfLastRow;
        #endregion

        /// <summary>
        /// Reads three 16-bit signed values in the order column, first row, last row, and widens
        /// each to Int32. Any read failure, end of stream included, is rethrown as
        /// ExcelDataFormatException with the original as inner exception.
        /// </summary>
        internal VerticalPageBreak(BinaryReader reader)
        {
            try
            {
                IndOfColumn = reader.ReadInt16();
                IndOfFirstRow = reader.ReadInt16();
                IndOfLastRow = reader.ReadInt16();
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of VerticalPageBreak struct.", ex);
            }
        }

        /// <summary>
        /// Orders breaks by column only, so two breaks on the same column with different row ranges
        /// compare as equal.
        /// </summary>
        Int32 IComparable<VerticalPageBreak>.CompareTo(VerticalPageBreak other)
        {
            return IndOfColumn.CompareTo(other.IndOfColumn);
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the column of vertical page break.
        /// </summary>
        public Int32 Column
        {
            get { return IndOfColumn; }
            set { IndOfColumn = value; }
        }

        /// <summary>
        /// Gets or sets the first row of vertical page break.
        /// </summary>
        public Int32 FirstRow
        {
            get { return IndOfFirstRow; }
            set { IndOfFirstRow = value; }
        }

        /// <summary>
        /// Gets or sets the last row of vertical page break.
        /// </summary>
        public Int32 LastRow
        {
            get { return IndOfLastRow; }
            set { IndOfLastRow = value; }
        }
        #endregion
    }
}
