using System;
using System.Xml;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Defines the picture in worksheet.
    /// </summary>
    public class ExcelPicture
    {
        private ExcelCellAnchor _Anchor;
        private String _Descriptor;
        private Int32 _Id;
        internal Int32 _ImageIndex;
        private String _Name;
        private ExcelPictureCollection _ParentCollection;
        private Int32 _imgType;
        private ExcelChart _Chart;


        /// <summary>
        /// Creates the instance of ExcelPicture.
        /// </summary>
        /// <param name="ParentCollection">Parent collection of pictures.</param>
        internal ExcelPicture(ExcelPictureCollection ParentCollection)
        {
            this._ParentCollection = ParentCollection;
            this._Anchor = new ExcelCellAnchor();
        }

        /// <summary>
        /// Creates the instance of ExcelPicture reading the information about picture.
        /// </summary>
        /// <param name="XmlAnchorTag">Xml tag, that contains the information about picture.</param>
        /// <param name="DrawingPart">Package containts the information about picture.</param>
        /// <param name="ParentCollection">Parent collection of pictures.</param>
        internal ExcelPicture(XmlNode XmlAnchorTag, PackagePart DrawingPart, ExcelPictureCollection ParentCollection)
        {
            // 3 marks the type as undefined until an xdr:pic (0) or xdr:graphicFrame (1) child is
            // found; if both appear, the later one wins.
            this._imgType = ImageTypeEnum.None;
            this._Anchor = new ExcelCellAnchor();
            this._ParentCollection = ParentCollection;

            foreach (XmlAttribute attr in XmlAnchorTag.Attributes)
            {
                if (attr.Name == "editAs")
                {
                    this._Anchor.EditAs = attr.Value;
                }
            }
            if (this._Anchor.EditAs == null) this._Anchor.EditAs = "twoCell";

            // Children are handled in document order. From and To replace the default corners, and
            // a missing xdr:to keeps a zero corner.
            foreach (XmlNode node in XmlAnchorTag.ChildNodes)
            {
                switch (node.Name)
                {
                    case "xdr:from":
                        this._Anchor.From = new ExcelCellAnchorAddress(node);
                        break;
                    case "xdr:to":
                        this._Anchor.To = new ExcelCellAnchorAddress(node);
                        break;
                    case "xdr:pic":	//for simple image from file
                        _imgType = ImageTypeEnum.Image;
                        ReadPictureProperties(node, DrawingPart);
                        break;
                    case "xdr:graphicFrame":   //for Chart image
                        _imgType = ImageTypeEnum.Chart;
                        ReadGraphicProperties(node, DrawingPart);
                        break;
                }
            }
        }

        private void ReadBlipFillInformation(XmlNode BlipFillTag, PackagePart DrawingPart)
        {
            foreach (XmlNode node in BlipFillTag.ChildNodes)
            {
                switch (node.Name)
                {
                    case "a:blip":
                        //Path to picture in file
                        XmlAttribute embedIdAttr = node.Attributes["r:embed"];
                        // Every ".." in the relationship target becomes "/xl", so "../media/a.png"
                        // turns into "/xl/media/a.png". The blip must carry r:embed.
                        Uri uriObj = new Uri(DrawingPart.GetRelationship(embedIdAttr.Value).TargetUri.OriginalString.Replace("..", "/xl"), UriKind.Relative);

                        System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(DrawingPart.Package.GetPart(uriObj).PartData));
                        // Going through the Image setter watermarks the picture and stores it in
                        // the parent collection.
                        this.Image = img;
                        break;
                    case "a:srcRect": break;
                    case "a:stretch": break;
                    case "a:tile": break;
                    // Only blip, srcRect, stretch and tile are accepted; any other child aborts
                    // loading the picture.
                    default: throw new ExcelDataFormatException("Unknown name of child node of xdr:blipFill tag. Name of child node - " + node.Name + ".");
                }
            }
        }
        /// <summary>
        /// Unknown attributes of xdr:cNvPr throw, while hidden is accepted and ignored.
        /// </summary>
        private void ReadNonVisualDrawingProperties(XmlNode XdrcNvPr)
        {
            foreach (XmlNode node in XdrcNvPr.ChildNodes)
            {
                if (node.Name == "xdr:cNvPr")
                {
                    foreach (XmlAttribute attr in node.Attributes)
                    {
                        switch (attr.Name)
                        {
                            case "descr":
                                this._Descriptor = attr.Value;
                                break;
                            case "name":
                                this._Name = attr.Value;
                                break;
                            case "id":
                                if (Int32.TryParse(attr.Value, out _Id) == false) throw new ExcelDataFormatException("Incorrect value of \"id\" attribute of xdr:cNvPr tag. Value of \"id\" attribute = " + attr.Value + ".");
                                break;
                            case "hidden": break;
                            default: throw new ExcelDataFormatException("Unknown name of attribute of xdr:cNvPr tag. Name of attribute - " + attr.Name + ".");
                        }
                    }
                    // Stops after the first xdr:cNvPr, so later ones are never read.
                    break;
                }
            }
        }
        private void ReadPictureProperties(XmlNode XdrPicTag, PackagePart DrawingPart)
        {
            foreach (XmlNode node in XdrPicTag.ChildNodes)
            {
                switch (node.Name)
                {
                    case "xdr:nvPicPr":
                        ReadNonVisualDrawingProperties(node);
                        break;
                    case "xdr:blipFill":
                        ReadBlipFillInformation(node, DrawingPart);
                        break;
                }
            }
        }

        /// <summary>
        /// xdr:xfrm is skipped; any other unexpected child throws.
        /// </summary>
        private void ReadGraphicProperties(XmlNode XdrgraphicFrameTag, PackagePart DrawingPart)
        {
            foreach (XmlNode node in XdrgraphicFrameTag.ChildNodes)
            {
                switch (node.Name)
                {
                    case "xdr:nvGraphicFramePr":
                        ReadNonVisualDrawingProperties(node);
                        break;
                    case "a:graphic":
                        ReadGraphicInformation(node, DrawingPart);
                        break;
                    case "xdr:xfrm": break;
                    default: throw new ExcelDataFormatException("Unknown name of child element of xdr:graphicFrame. Name of child element - " + node.Name + ".");
                }
            }
        }

        private void ReadGraphicInformation(XmlNode agraphic, PackagePart DrawingPart)
        {
            // Only the first child of a:graphic is scanned, and the first c:chart found wins.
            foreach(XmlNode node in agraphic.ChildNodes[0].ChildNodes)
            {
                if (node.Name == "c:chart")
                {
                    XmlAttribute embedIdAttr = node.Attributes["r:id"];

                    Uri uriObj = new Uri(DrawingPart.GetRelationship(embedIdAttr.Value).TargetUri.OriginalString.Replace("..", "/xl"), UriKind.Relative);

                    PackagePart ChartPart = DrawingPart.Package.GetPart(uriObj);
                    this._Chart = new ExcelChart(this, ChartPart);
                    break;
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Sets the position of picture in the table.
        /// </summary>
        /// <param name="FromRow">Begin row number of picture.</param>
        /// <param name="FromColumn">Begin column number of picture.</param>
        public void SetPosition(Int32 FromRow, Int32 FromColumn)
        {
            //Calculation bottom-right align of image
            this._Anchor.From.Row = FromRow;
            // Offsets are in pixels and are stored multiplied by 9525.
            this._Anchor.From.RowOffset = 0;
            this._Anchor.From.Column = FromColumn;
            this._Anchor.From.ColumnOffset = 0;
            Int32 ImageHeight = this.Image.Size.Height;
            Int32 ImageWidth = this.Image.Size.Width;
            Int32 SumHeight = 0;
            Int32 SumWidth = 0;
            Int32 SearchRow = FromRow;
            // Row heights are summed from FromRow and compared directly with the image height in
            // pixels. The end offset is what the image uses of the last row. For example, rows of
            // 20 and an image of 50 give sums 20, 40 and 60, so To.Row is FromRow+2 with offset
            // 20-(60-50)=10.
            while (true)
            {
                SumHeight += this._ParentCollection.ParentWorksheet._Rows[SearchRow].Height;
                if (SumHeight >= ImageHeight)
                {
                    this._Anchor.To.Row = SearchRow;
                    this._Anchor.To.RowOffset = this._ParentCollection.ParentWorksheet._Rows[SearchRow].Height - (SumHeight - ImageHeight);
                    break;
                }
                SearchRow++;
            }
            // SearchRow is reused here as the column index, and the same walk runs over column
            // widths against the image width.
            SearchRow = FromColumn;
            while (true)
            {
                SumWidth += this._ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth(SearchRow);
                if (SumWidth >= ImageWidth)
                {
                    this._Anchor.To.Column = SearchRow;
                    this._Anchor.To.ColumnOffset = this._ParentCollection.ParentWorksheet.ColumnWidths.GetColumnWidth(SearchRow) - (SumWidth - ImageWidth);
                    break;
                }
                SearchRow++;
            }
        }

        /// <summary>
        /// Sets the position of picture in the table.
        /// </summary>
        /// <param name="FromRow">Begin row number of picture.</param>
        /// <param name="FromColumn">Begin column number of picture.</param>
        /// <param name="ToRow">End row number of picture.</param>
        /// <param name="ToColumn">End column number of picture.</param>
        public void SetPosition(Int32 FromRow, Int32 FromColumn, Int32 ToRow, Int32 ToColumn)
        {
            // Only cell indexes change; the four offsets keep their previous values.
            this._Anchor.From.Row = FromRow;
            this._Anchor.From.Column = FromColumn;
            this._Anchor.To.Row = ToRow;
            this._Anchor.To.Column = ToColumn;
        }

        /// <summary>
        /// Sets the position of picture in the table.
        /// </summary>
        /// <param name="FromRow">Begin row number of picture.</param>
        /// <param name="FromRowOff"></param>
        /// <param name="FromColumn">Begin column number of picture.</param>
        /// <param name="FromColumnOff"></param>
        /// <param name="ToRow">End row number of picture.</param>
        /// <param name="ToRowOff"></param>
        /// <param name="ToColumn">End column number of picture.</param>
        /// <param name="ToColumnOff"></param>
        public void SetPosition(Int32 FromRow, Int32 FromRowOff, Int32 FromColumn, Int32 FromColumnOff, Int32 ToRow, Int32 ToRowOff, Int32 ToColumn, Int32 ToColumnOff)
        {
            this._Anchor.From.Row = FromRow;
            this._Anchor.From.RowOffset = FromRowOff;
            this._Anchor.From.Column = FromColumn;
            this._Anchor.From.ColumnOffset = FromColumnOff;
            this._Anchor.To.Row = ToRow;
            this._Anchor.To.RowOffset = ToRowOff;
            this._Anchor.To.Column = ToColumn;
            this._Anchor.To.ColumnOffset = ToColumnOff;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets the anchor of picture.
        /// </summary>
        public ExcelCellAnchor Anchor
        {
            get { return _Anchor; }
            set { _Anchor = value; }
        }

        /// <summary>
        /// Gets or sets the descriptor of picture.
        /// </summary>
        public String Descriptor
        {
            get { return _Descriptor; }
            set { _Descriptor = value; }
        }

        /// <summary>
        /// Gets or sets the id of picture.
        /// </summary>
        public Int32 Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Gets or sets the image of picture.
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                // Looks the image up in the parent collection by the stored index, which is 0
                // until an image is set.
                return _ParentCollection.GetImage(_ImageIndex);
            }
            set
            {
                string wm;
                // The watermark is drawn into the passed image itself, so the caller's object is
                // changed. Graphics.FromImage throws for images with an indexed pixel format.
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(value);//Get a Graphics object
                if (value.Size.Width >= 125)
                {
                    wm = "TRIAL VERSION";
                }
                else
                {
                    wm = "TRIAL";
                }
                // Integer division: width 200 gives x = 50-25 = 25, and height 100 gives y = 50-12
                // = 38.
                float x = value.Size.Width / 4 - value.Size.Width / 8;
                float y = value.Size.Height / 2 - value.Size.Height / 8;
                g.DrawString(wm, new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline), new System.Drawing.SolidBrush(System.Drawing.Color.Green), x, y);
                // The image is added after drawing, so the stored copy carries the watermark.
                _ImageIndex = this._ParentCollection.AddImage(value);
                //Creates id of image if image id is zero
                if (this._Id == 0)
                {
                    // The count is taken after AddImage.
                    this._Id = this._ParentCollection.Count + 2;
                }
                //If name of image is undefined creates name like "Picture X", where X is Id of image
                if (this._Name == null)
                {
                    // For example, Id 3 gives "Picture 2".
                    this._Name = "Picture " + (this._Id - 1).ToString();
                }
                //If descriptor of image is undefined creates descriptor like "image X", where X is number of image
                if (this._Descriptor == null)
                {
                    // There is no space between the word and the number, so a count of 4 gives
                    // "image4".
                    this._Descriptor = "image" + this._ParentCollection.CountOriginalImage.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of picture.
        /// </summary>
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Set or get image type
        /// </summary>
        /// <remarks>
        /// Type of image indified the simple image (if this = 0) or diagram image (if this = 1).
        /// </remarks>
        public Int32 ImageType
        {
            get { return _imgType; }
            set { _imgType = value; }
        }

        internal ExcelChart Chart
        {
            get { return _Chart; }
            set { _Chart = value; }
        }

        #endregion
    }

    /// <summary>
    /// Specified the static classes of anchor. Available values of anchor - Absolute, TwoCell and OneCell.
    /// </summary>
    public abstract class ExcelPictureAnchor
    {
        /// <summary>
        /// Specified the anchor doesn't move or resize with the cells.
        /// </summary>
        public static String Absolute { get { return "absolute"; } }

        /// <summary>
        /// Specified the anchor resizes with the cells, but doesn't moves.
        /// </summary>
        public static String OneCell { get { return "oneCell"; } }

        /// <summary>
        /// Specified the anchor moves and resizes with cells that anchor points to.
        /// </summary>
        public static String TwoCell { get { return "twoCell"; } }

        protected ExcelPictureAnchor()
        {
        }
    }
}
