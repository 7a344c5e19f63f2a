/*
 * Describes one column (width, hidden and best-fit flags, style, and the cells tied to it) and
 * renders it as an XML col element covering a column range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Docs.Excel
{
    internal class ColumnDescriptor
    {
        public int ColumnIndex;
        /// <summary>
        /// Width is in 1/256 units; CreateColTag divides by 256, so 2560 is written as width="10".
        /// </summary>
        public int ColumnWidth;
        public int Hidden;
        public Int32 bestFit;
        public BasicExcelCellStyle ColumnStyle;
        public List<BasicExcelCell> UsedInCell; // массив ячеек привязанных к колонке 

        public ColumnDescriptor(int index, int width, int hidden, BasicExcelCellStyle Style)
        {
            ColumnIndex = index;
            ColumnWidth = width;
            Hidden = hidden;
            ColumnStyle = Style;
            bestFit = 0; // по умолчанию не активируем
            UsedInCell = new List<BasicExcelCell>();
        }

        /// <summary>
        /// MinInd and MaxInd are zero-based and written one-based, so 0 and 2 give min="1" max="3".
        /// The en-US culture keeps '.' as the decimal separator in the width. ColumnStyle must be
        /// non-null, since its IndXF is read, and the style attribute is left out when IndXF is 0.
        /// </summary>
        public string CreateColTag(int MinInd, int MaxInd)
        {
            // предмет русификации и локализации на некоторых машинах с разными языками
            CultureInfo currentInfo = new CultureInfo("en-US", false);

            StringBuilder SB = new StringBuilder();
            SB.Append("<col " + "min=\"" + (MinInd + 1).ToString() + "\" ");
            SB.Append("max=\"" + (MaxInd + 1).ToString() + "\" " + "width=\"" +
                ((float)ColumnWidth / 256).ToString(currentInfo) + "\" ");

            if (ColumnStyle.IndXF != 0)
                SB.Append("style=\"" + ColumnStyle.IndXF.ToString() + "\" ");

            if (Hidden == 1)
                SB.Append("hidden=\"1\" ");

            if (bestFit == 1)
                SB.Append("bestFit=\"1\" ");

            SB.Append("customWidth=\"1\" />");

            return SB.ToString();
        }
    }
}
