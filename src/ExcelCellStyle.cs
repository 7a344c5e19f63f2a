/*
 * Wraps a cell style so one set of style values can be applied to a group of cells. Every value is
 * read from a single BasicExcelCellStyle, taken from the first cell or passed in directly. Each
 * public setter writes that style first and then each cell's own Style in turn. CellDataFormat and
 * Indent are read-only, and BasicStyle copies another style's fields into the held style without
 * visiting the cells.
 */
using System.Drawing;

namespace Docs.Excel
{
    public class ExcelCellStyle
    {
        /// <summary>
        /// Empty when built from a bare style, so the setters then change only CellStyle.
        /// </summary>
        private BasicExcelCell[] Cells;
        private BasicExcelCellStyle CellStyle;

        internal ExcelCellStyle(BasicExcelCell[] ExcelCells)
        {
            this.Cells = ExcelCells;
            // The first cell supplies the style every getter reads; an empty array throws here.
            this.CellStyle = Cells[0].Style;
        }

        internal ExcelCellStyle(BasicExcelCellStyle Style)
        {
            this.CellStyle = Style;
            Cells = new BasicExcelCell[0];
        }

        internal BasicExcelCellStyle BasicStyle
        {
            get
            {
                return CellStyle;
            }
            // Copies the listed fields one by one into the held style, keeping the same CellStyle
            // reference. Unlike the public setters, it does not loop over Cells.
            set
            {
                CellStyle._BackgroundColor = value._BackgroundColor;
                CellStyle._BordersStyle = value._BordersStyle;
                CellStyle._Font = value._Font;
                CellStyle._HAlignment = value._HAlignment;
                CellStyle._VAlignment = value._VAlignment;
                CellStyle._Hidden = value._Hidden;
                CellStyle._Indent = value._Indent;
                CellStyle._Locked = value._Locked;
                CellStyle._PatternFillStyle = value._PatternFillStyle;
                CellStyle._PatternForeColor = value._PatternForeColor;
                CellStyle._Rotation = value._Rotation;
                CellStyle._ShrinkToFit = value._ShrinkToFit;
                CellStyle._StringFormat = value._StringFormat;
                CellStyle._WrapText = value._WrapText;
            }
        }

        public ExcelCellBorder Borders
        {
            get
            {
                return CellStyle.Borders;
            }
            set
            {
                CellStyle.Borders = value;
                // Each cell's Style is written too, so a cell whose Style is a different object
                // from CellStyle still gets the value.
                foreach (BasicExcelCell c in Cells)
                    c.Style.Borders = value;
            }
        }

        public ExcelCellFont Font
        {
            get
            {
                return CellStyle.Font;
            }
            set
            {
                // Same order as Borders: the held style first, then every cell in array order.
                CellStyle.Font = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.Font = value;
            }
        }

        public TypeOfHAlignment HorizontalAlignment
        {
            get
            {
                return CellStyle.HorizontalAlignment;
            }
            set
            {
                CellStyle.HorizontalAlignment = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.HorizontalAlignment = value;
            }
        }

 
        public TypeOfVAlignment VerticalAlignment
        {
            get
            {
                return CellStyle.VerticalAlignment;
            }
            set
            {
                CellStyle.VerticalAlignment = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.VerticalAlignment = value;
            }
        }

        public bool Locked
        {
            get
            {
                return CellStyle.Locked;
            }
            set
            {
                // Locked reads back from CellStyle only, so the getter shows the held style's
                // value, not each cell's.
                CellStyle.Locked = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.Locked = value;
            }
        }

        /// <summary>
        /// Gets or sets the string format for this cell.
        /// </summary>
        public string StringFormat
        {
            get
            {
                return CellStyle.StringFormat;
            }
            set
            {
                CellStyle.StringFormat = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.StringFormat = value;
            }
        }

        /// <summary>
        /// Read-only here; no setter passes a data format on to the cells.
        /// </summary>
        public TypeOfCellDataFormat CellDataFormat
        {
            get
            {
                return CellStyle.CellDataFormat;
            }
        }


        public int Rotation
        {
            get
            {
                return CellStyle.Rotation;
            }
            set
            {
                CellStyle.Rotation = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.Rotation = value;
            }
        }

        public bool IsVerticalText
        {
            get
            {
                return CellStyle.IsVerticalText;
            }
            set
            {
                // Set independently of Rotation through this wrapper; each is forwarded on its own
                // to CellStyle and the cells.
                CellStyle.IsVerticalText = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.IsVerticalText = value;
            }
        }

        public bool WrapText
        {
            get
            {
                return CellStyle.WrapText;
            }
            set
            {
                CellStyle.WrapText = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.WrapText = value;
            }
        }

            
        public bool Hidden
        {
            get
            {
                return CellStyle.Hidden;
            }
            set
            {
                CellStyle.Hidden = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.Hidden = value;
            }
        }

        /// <summary>
        /// Internal and read-only; indentation cannot be changed through this wrapper.
        /// </summary>
        internal int Indent
        {
            get
            {
                return CellStyle.Indent;
            }
        }

        public TypeOfFillPattern PatternFillStyle
        {
            get
            {
                return this.CellStyle.PatternFillStyle;
            }
            set
            {
                // PatternFillStyle, PatternForeColor and BackgroundColor are forwarded separately,
                // so setting one leaves the others as they were on each cell.
                this.CellStyle.PatternFillStyle = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.PatternFillStyle = value;
            }
        }

        public Color PatternForeColor
        {
            get
            {
                return this.CellStyle.PatternForeColor;
            }
            set
            {
                this.CellStyle.PatternForeColor = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.PatternForeColor = value;
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return CellStyle.BackgroundColor;
            }
            set
            {
                CellStyle.BackgroundColor = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.BackgroundColor = value;
            }
        }

        public bool IsDefaultStyle
        {
            get
            {
                return this.CellStyle.IsDefaultStyle;
            }
            set
            {
                // The default-style flag follows the same path, to CellStyle first and then to
                // every cell in Cells.
                this.CellStyle.IsDefaultStyle = value;
                foreach (BasicExcelCell c in Cells)
                    c.Style.IsDefaultStyle = value;
            }
        }

    }
}
