/*
 * Keeps a worksheet's view and print settings. They are filled either from an XML sheetView
 * element or from a binary Window2 record, and exposed through public properties. The grid-line,
 * heading and right-to-left flags are stored as 0 or 1 ints, which the Boolean properties
 * translate. The panes and print-area objects are created once, bound to the parent worksheet;
 * SetPane writes straight into the panes' internal fields. Defaults are portrait, zoom 100, grid
 * lines and headings shown, active cell A1, left-to-right, and not hidden.
 */
using System;
using System.Xml;

namespace Docs.Excel
{
    /// <summary>
    /// Gets or sets the options of worksheet.
    /// </summary>
    public class WorksheetOptions
    {
        /// <summary>
        /// Set from zoomScale or from Window2's zoom without a range check; only the public Zoom
        /// setter rejects negatives.
        /// </summary>
        internal Int32 zoom;
        internal ExcelPanes panes;
        internal PrintArea printArea;

        internal WorksheetOrientation orientation;
        internal Int32 showGridLines;
        internal Int32 showHeadings;
        internal String activeCell;
        internal Int32 rightToLeft;

        /// <summary>
        /// Only the constructor sets this here, and IsHidden has no setter.
        /// </summary>
        internal Boolean isHidden;

        internal WorksheetOptions(ExcelWorksheet parentWorksheet)
        {
            this.panes = new ExcelPanes(parentWorksheet);
            this.printArea = new PrintArea(parentWorksheet);

            this.orientation = WorksheetOrientation.Portrait;
            this.zoom = 100;
            this.showGridLines = 1;
            this.showHeadings = 1;
            this.rightToLeft = 0;
            this.activeCell = "A1";

            this.isHidden = false;
        }

        /// <summary>
        /// Attributes are read before child nodes. Only "1" or "true" turns grid lines or
        /// headings on; any other value turns them off. rightToLeft is only ever switched on here,
        /// never back to 0.
        /// </summary>
        internal void SetViewOptions(XmlNode tag_sheetView)
        {
            foreach (XmlAttribute attr in tag_sheetView.Attributes)
            {
                // Any exception from parsing an attribute, such as zoomScale="abc" or a value too
                // large for Int32, becomes an ExcelDataFormatException with one fixed message,
                // whichever attribute failed. The original exception is not attached.
                try
                {
                    if (attr.Name == "showGridLines")
                    {
                        if (XmlBoolean.ToBit(attr.InnerText) == "1")
                            showGridLines = 1;
                        else
                            showGridLines = 0;
                    }
                    else if (attr.Name == "showRowColHeaders")
                    {
                        if (XmlBoolean.ToBit(attr.InnerText) == "1")
                            showHeadings = 1;
                        else
                            showHeadings = 0;
                    }
                    else if (attr.Name == "zoomScale")
                        zoom = Int32.Parse(attr.InnerText);
                    else if (attr.Name == "rightToLeft")
                        if (XmlBoolean.ToBit(attr.InnerText) == "1")
                            rightToLeft = 1;
                }
                catch (Exception)
                {
                    throw new ExcelDataFormatException("Incorrect value of Show Grid Lines");
                }
            }

            // Both checks run on every child. With several selection elements, the last activeCell
            // wins.
            foreach (XmlNode node in tag_sheetView.ChildNodes)
            {
                if (node.Name == "selection")
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        if (attr.Name == "activeCell")
                            this.activeCell = attr.InnerText;
                    }
                }

                if (node.Name == "pane")
                    SetPane(node);
            }
        }
        /// <summary>
        /// Bits decoded: 0x0002 grid lines, 0x0004 headings, 0x0008 frozen panes, 0x0040
        /// right-to-left. For option 0x0046 that gives grid 1, headings 1, not frozen,
        /// right-to-left 1. A clear frozen bit leaves isFrozen as it was, since it is only ever set
        /// to true.
        /// </summary>
        internal void SetViewOptions(Window2 window2)
        {
            this.showGridLines = ((window2.option & 0x0002) >> 1);
            this.showHeadings = ((window2.option & 0x0004) >> 2);

            if (((window2.option & 0x0008) >> 3) == 1) this.panes.isFrozen = true;
            this.rightToLeft = ((window2.option & 0x0040) >> 6);
            this.zoom = window2.zoom;
        }

        /// <summary>
        /// Unknown attributes are ignored. A non-integer xSplit or ySplit throws
        /// ExcelDataFormatException. A state other than "frozen" leaves isFrozen unchanged.
        /// </summary>
        internal void SetPane(XmlNode tag_pane)
        {
            foreach (XmlAttribute attr in tag_pane.Attributes)
            {
                switch (attr.Name)
                {
                    case "xSplit":
                        if (Int32.TryParse(attr.Value, out panes._xSPlit) == false) throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + attr.Value + ".");
                        break;
                    case "ySplit":
                        if (Int32.TryParse(attr.Value, out panes._ySplit) == false) throw new ExcelDataFormatException("Incorrect value of xSPlit tag. xSPlit.Value = " + attr.Value + ".");
                        break;
                    case "activePane":
                        panes._ActivePane = GetActivePanes(attr);
                        break;
                    case "topLeftCell":
                        panes._TopLeftCell = attr.Value;
                        break;
                    case "state":
                        if (attr.Value == "frozen") panes.isFrozen = true;
                        break;
                }
            }
        }

        /// <summary>
        /// An unrecognised value throws a plain Exception, not ExcelDataFormatException, so callers
        /// catching only the latter will not catch it.
        /// </summary>
        private TypeOfActivePane GetActivePanes(XmlAttribute activePane)
        {
            switch (activePane.Value)
            {
                case "bottomLeft": return TypeOfActivePane.BottomLeft;
                case "bottomRight": return TypeOfActivePane.BottomRight;
                case "topLeft": return TypeOfActivePane.TopLeft;
                case "topRight": return TypeOfActivePane.TopRight;
                default: throw new Exception("Incorrect value of active pane. Active pane = " + activePane.Value + ".");
            }
        }
        #region Public properties
        /// <summary>
        /// Gets the panes of current worksheet.
        /// </summary>
        public ExcelPanes Panes
        {
            get { return panes; }
        }

        /// <summary>
        /// Gets a print area on current worksheet.
        /// </summary>
        public PrintArea PrintArea
        {
            get { return printArea; }
        }

        /// <summary>
        /// Gets or sets the zoom of worksheet.
        /// <remarks>Value of zoom will be larger zero.</remarks>
        /// </summary>
        /// <value>Zoom of worksheet.</value>
        public Int32 Zoom
        {
            get
            {
                return zoom;
            }
            set
            {
                // Only negative values are rejected; zero is accepted.
                if (value < 0) throw new ExcelException("Value of zoom will be larger zero.");
                zoom = value;
            }
        }

        /// <summary>
        /// Gets or sets orientation of worksheet.
        /// </summary>
        public WorksheetOrientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                orientation = value;
            }
        }

        /// <summary>
        /// Gets or sets state show grid lines of worksheet.
        /// </summary>
        public Boolean ShowGridLines
        {
            get
            {
                // Any nonzero value reads as true, unlike RightToLeft, which needs exactly 1.
                if (showGridLines == 0) return false;
                else return true;
            }
            set
            {
                if (value == true) showGridLines = 1;
                else showGridLines = 0;
            }
        }

        /// <summary>
        /// Gets or sets state show headings of worksheet.
        /// </summary>
        public Boolean ShowHeadings
        {
            get
            {
                if (showHeadings == 0) return false;
                else return true;
            }
            set
            {
                if (value == true) showHeadings = 1;
                else showHeadings = 0;
            }
        }

        /// <summary>
        /// Gets or sets the active cell; that is, the cell that is selected when the worksheet is opened. 
        /// </summary>
        public String ActiveCell
        {
            get
            {
                return activeCell;
            }
            set
            {
                activeCell = value;
            }
        }

        /// <summary>
        /// Gets or sets state of right to left of worksheet.
        /// </summary>
        public Boolean RightToLeft
        {
            get
            {
                // Only exactly 1 reads as true; any other value reads as false.
                if (rightToLeft == 1) return true;
                else return false;
            }
            set
            {
                if (value == true) rightToLeft = 1;
                else rightToLeft = 0;
            }
        }

        /// <summary>
        /// Gets state hidden of current worksheet.
        /// </summary>
        public Boolean IsHidden
        {
            get
            {
                return isHidden;
            }
        }
        #endregion
    }
}
