using System.Drawing;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Cell styles.
    /// </summary>
    class CellStyle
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
        /// The cell background color.
        /// </summary>
        internal Color backgroundColor;

        /// <summary>
        /// Initializes an instance of this.
        /// </summary>
        /// <param name="cell">A cell.</param>
        public CellStyle(CellTable cell)
        {
            // Takes only the formatting of the cell. Borders and font are assigned as they are,
            // not rebuilt.
            this.borders = cell.borders;
            this.font = cell.font;
            this.backgroundColor = cell.backgroundColor;
            this.horizontalAlignment = cell.horizontalAlignment;
            this.verticalAlignment = cell.verticalAlignment;
        }

        /// <summary>
        /// Determines whether this instance of CellStyle and a specified object, which must also be a CellStyle object, have the same values.
        /// </summary>
        /// <param name="obj">The object to compare to this instance.</param>
        /// <returns>true if the obj parameter is a CellStyle object and its value is the same as this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Casts without checking the type, so obj must be a CellStyle. Compares values rather
            // than references, so two cells whose border and font objects are separate but equal
            // still share one style.
            CellStyle objCellStyle = (CellStyle)obj;
            // Text, rich text and hyperlink are not part of a style, so cells that differ only in
            // content compare equal.
            if (borders.BottomLineColor != objCellStyle.borders.BottomLineColor)
                return false;
            if (borders.BottomLineStyle != objCellStyle.borders.BottomLineStyle)
                return false;
            if (borders.LeftLineColor != objCellStyle.borders.LeftLineColor)
                return false;
            if (borders.LeftLineStyle != objCellStyle.borders.LeftLineStyle)
                return false;
            if (borders.RightLineColor != objCellStyle.borders.RightLineColor)
                return false;
            if (borders.RightLineStyle != objCellStyle.borders.RightLineStyle)
                return false;
            if (borders.TopLineColor != objCellStyle.borders.TopLineColor)
                return false;
            if (borders.TopLineStyle != objCellStyle.borders.TopLineStyle)
                return false;
            if (font._Name != objCellStyle.font._Name)
                return false;
            if (font._Color != objCellStyle.font._Color)
                return false;
            if (font._Attributes != objCellStyle.font._Attributes)
                return false;
            if (font._BoldStyle != objCellStyle.font._BoldStyle)
                return false;
            if (font._Height != objCellStyle.font._Height)
                return false;
            if (font._Underline != objCellStyle.font._Underline)
                return false;
            if (font._Script != objCellStyle.font._Script)
                return false;
            if (horizontalAlignment != objCellStyle.horizontalAlignment)
                return false;
            if (verticalAlignment != objCellStyle.verticalAlignment)
                return false;
            if (backgroundColor != objCellStyle.backgroundColor)
                return false;

            return true;
        }

        /// <summary>
        /// Return a hash code for this.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash code follows object identity, not the values compared in Equals.
            // CellStyleCollection finds styles by Equals through a List, so it is not affected.
            return base.GetHashCode();
        }
    }
}
