using System;
using System.Drawing;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Information about cell.
    /// </summary>
    class CellTable
    {
        /// <summary>
        /// Borders.
        /// </summary>
        internal ExcelCellBorder borders;

        /// <summary>
        /// Font styles.
        /// </summary>
        internal ExcelCellFont font;

        /// <summary>
        /// Horisontal alignment.
        /// </summary>
        internal TypeOfHAlignment horizontalAlignment;

        /// <summary>
        /// Vertical alignment.
        /// </summary>
        internal TypeOfVAlignment verticalAlignment;

        /// <summary>
        /// Background color.
        /// </summary>
        internal Color backgroundColor;

        /// <summary>
        /// Cell hyperlink, if exist.
        /// </summary>
        internal Hyperlink hyperlink;

        /// <summary>
        /// Rich text string, if exist.
        /// </summary>
        internal RichTextString richText;

        /// <summary>
        /// Cell value.
        /// </summary>
        internal string text;

        /// <summary>
        /// Index of cell style in cell style collection.
        /// </summary>
        internal int indCellStyle;

        /// <summary>
        /// Initialize an instance of this.
        /// </summary>
        /// <param name="excelCell">Cell.</param>
        public CellTable(BasicExcelCell excelCell)
        {
            // Borders are built from the style together with the cell itself. The other formatting
            // is read straight from the style.
            borders = new ExcelCellBorder(excelCell._CellStyle._BordersStyle, excelCell);
            font = excelCell._CellStyle._Font;
            horizontalAlignment = excelCell._CellStyle._HAlignment;
            verticalAlignment = excelCell._CellStyle._VAlignment;
            backgroundColor = excelCell._CellStyle._BackgroundColor;
            // Only hyperlink cells get a Hyperlink. For every other cell type the field stays
            // null.
            if (excelCell.CellType == TypeOfCells.Hyperlink)
                hyperlink = new Hyperlink(excelCell.Hyperlink);
            richText = excelCell.RichString;
            // Holds the displayed value with its number format applied, not the raw value.
            // indCellStyle is not set here and stays 0 until assigned.
            text = excelCell.ValueWithFormat();
        }
    }
}
