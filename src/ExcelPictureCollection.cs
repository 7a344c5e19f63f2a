/*
 * Keeps a worksheet's pictures and charts, reads them from an existing drawing part and writes
 * them back into an Office package. Pictures live in one ordered list, and the images they show
 * live in a second list. Each picture refers to its image by position there through _ImageIndex,
 * so dropping an image shifts those positions. AddImage grows the image list and reuses an entry
 * when the JPEG bytes match. CreateXmlDrawing walks the picture list to write the drawing XML,
 * with one relationship per image or chart and each chart part via CreateXmlChart, then writes one
 * JPEG part per image list entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace Docs.Excel
{
    public class ExcelPictureCollection
    {

        /// <summary>
        /// Pictures in sheet order; this order sets the order of anchors in the drawing XML and the
        /// numbering of charts.
        /// </summary>
        private List<ExcelPicture> ExcelPictureList;
        /// <summary>
        /// Images addressed by each picture's _ImageIndex; entry i is written as the media part
        /// numbered i + 1.
        /// </summary>
        private List<Image> OriginalImageList;
        internal ExcelWorksheet ParentWorksheet;

        /// <summary>
        /// Starts an empty collection for a sheet that has no drawing part yet.
        /// </summary>
        internal ExcelPictureCollection(ExcelWorksheet ParentWorksheet)
        {
            this.ParentWorksheet = ParentWorksheet;
            this.ExcelPictureList = new List<ExcelPicture>();
            this.OriginalImageList = new List<Image>();
        }

        /// <summary>
        /// Rebuilds the collection from the sheet's existing drawing part.
        /// </summary>
        internal ExcelPictureCollection(ExcelWorksheet ParentWorksheet, PackagePart DrawingPart)
        {
            this.ParentWorksheet = ParentWorksheet;
            this.ExcelPictureList = new List<ExcelPicture>();
            this.OriginalImageList = new List<Image>();
            XmlDocument Document = new XmlDocument();
            // Parses the raw bytes of the drawing part as XML.
            Document.Load(new MemoryStream(DrawingPart.PartData));
            // Takes the document's second child, which is the root element when the part opens
            // with an XML declaration.
            XmlNode drawingNode = Document.ChildNodes[1];
            XmlNodeList drawingNodeList = drawingNode.ChildNodes;
            if (drawingNodeList != null)
                foreach (XmlNode node in drawingNodeList)
                {
                    // Absolute and one-cell anchors are read past without being kept; any other
                    // element name stops the load with an exception.
                    switch (node.Name)
                    {
                        case "xdr:twoCellAnchor":
                            {

                                ExcelPicture Picture = new ExcelPicture(node, DrawingPart, this);
                                // A two-cell anchor whose ImageType is None is dropped.
                                if (Picture.ImageType != ImageTypeEnum.None)
                                    this.ExcelPictureList.Add(Picture);
                                break;
                            }
                        case "xdr:absoluteAnchor":
                            {
                                break;
                            }

                        case "xdr:oneCellAnchor":
                            {
                                break;
                            }

                        default:
                            {
                                throw new ExcelDataFormatException
                                    ("Unknown name of child element of xdrWsDr. Name of child element - " + node.Name + ".");
                            }
                    }
                }
        }

        /// <summary>
        /// Добавить рисунок на лист.
        /// </summary>
        /// <param name="FileName">Путь к файлу с рисунком.</param>
        public void Add(string FileName)
        {
            // The file is loaded through System.Drawing; a missing or unreadable file throws here,
            // before anything is added.
            Image Image = Image.FromFile(FileName);
            // The new picture is created with this collection as its owner and is appended at the
            // end of the list.
            ExcelPicture picture = new ExcelPicture(this);
            picture.Image = Image;
            ExcelPictureList.Add(picture);

        }

        /// <summary>
        /// Выясняет, содержит ли данный лист данное изображение. Если да, возвращает индекс изображения.
        /// </summary>
        /// <param name="UserImage">Изображение, вставленное пользователем.</param>
        /// <returns>Возвращает индекс изображения, в случае, если изображений имеет место</returns>
        internal int AddImage(Image UserImage)
        {
            bool flag = false;
            MemoryStream userImageStream = new MemoryStream();
            MemoryStream storedImageStream = new MemoryStream();
            // The user image is JPEG-encoded so it can be compared byte for byte with stored
            // images that are encoded the same way.
            UserImage.Save(userImageStream, System.Drawing.Imaging.ImageFormat.Jpeg);

            for (int i = 0; i < this.OriginalImageList.Count; ++i)
            {
                this.OriginalImageList[i].Save(storedImageStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                // Different encoded lengths end the search at once: the image is appended and its
                // new index is returned.
                if (userImageStream.Length != storedImageStream.Length)
                {
                    OriginalImageList.Add(UserImage);
                    return OriginalImageList.Count - 1;
                }
                byte[] userBytes = userImageStream.ToArray();
                byte[] storedBytes = storedImageStream.ToArray();
                // Emptied for the next stored image, which is saved into it from the start.
                storedImageStream.SetLength(0);
                flag = true;
                // The lengths are equal at this point, so both arrays can safely be indexed by j.
                for (int j = 0; j < userBytes.Length; ++j)
                    if (userBytes[j] != storedBytes[j])
                    {
                        flag = false;
                        break;
                    }

                if (flag)
                {
                    
                    // Byte-identical encodings mean the stored image is reused and its index is
                    // returned; no new entry is added.
                    return i;

                }

            }
            // Reached when the list is empty or the loop found no match; with two stored images,
            // for example, the new one gets index 2.
            OriginalImageList.Add(UserImage);
            return OriginalImageList.Count - 1;
        }

        /// <summary>
        /// Запись XML рисунков.
        /// </summary>
        /// <param name="_package">Пакет Office 2007 </param>
        /// <param name="UriDrawing">Адрес где нужно записать XML-файл</param>
        /// <param name="ComprOpt">Опции компрессии </param>
        internal void CreateXmlDrawing(Package _package, Uri UriDrawing, CompressionOption ComprOpt)
        {
            // The relative target is turned into a package path by replacing .. with /xl, the same
            // rewrite CreateXmlChart applies.
            UriDrawing = new Uri(UriDrawing.OriginalString.Replace("..", "/xl"), UriKind.Relative);
            PackagePart Drawing = _package.CreatePart(UriDrawing, "application/vnd.openxmlformats-officedocument.drawing+xml");
            Drawing.compression = ComprOpt;
            MemoryStream memstream = new MemoryStream();
            StreamWriter sw = new StreamWriter(memstream, System.Text.Encoding.UTF8);
            sw.Write(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes"" ?>");
            sw.Write(@"<xdr:wsDr xmlns:xdr=""http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing"" xmlns:a=""http://schemas.openxmlformats.org/drawingml/2006/main"" >");
            int NumberOfChart = 0;
            // Entries 0 and 1 name the outer from and to elements; entries 2 to 5 name the four
            // values inside each, read from Picture.Anchor[j][n] in that order.
            string[] tagNames = new string[6] { "from", "to", "col", "colOff", "row", "rowOff" };
            for (int i = 0; i < ExcelPictureList.Count; ++i)
            {

                ExcelPicture Picture = ExcelPictureList[i];
                sw.Write(@"<xdr:twoCellAnchor editAs=""" + Picture.Anchor.EditAs + @""" >");
                // Writes from and then to, each holding col, colOff, row and rowOff.
                for (int j = 0; j < 2; ++j)
                {
                    sw.Write("<xdr:" + tagNames[j] + ">");
                    for (int n = 0; n < 4; ++n)
                    {
                        sw.Write("<xdr:" + tagNames[n + 2] + ">");
                        sw.Write(Picture.Anchor[j][n].ToString());
                        sw.Write("</xdr:" + tagNames[n + 2] + ">");
                    }
                    sw.Write("</xdr:" + tagNames[j] + ">");
                }

                if (Picture.ImageType == ImageTypeEnum.Image)
                {
                    sw.Write("<xdr:pic><xdr:nvPicPr><xdr:cNvPr ");
                    sw.Write("id=\"" + Picture.Id.ToString() + "\" ");
                    // A null name or description becomes an empty string and passes through
                    // XmlValidateString before it is placed in an attribute.
                    sw.Write("name=\"" + _package.XmlValidateString(Picture.Name ?? "") + "\" ");
                    sw.Write("descr=\"" + _package.XmlValidateString(Picture.Descriptor ?? "") + "\" />");
                    sw.Write(@"<xdr:cNvPicPr><a:picLocks noChangeAspect=""1"" /></xdr:cNvPicPr></xdr:nvPicPr>");
                    // The file number is _ImageIndex + 1, matching the parts written below. A
                    // picture with _ImageIndex 0 on sheet 1 points to image1_1.jpeg, so pictures sharing an
                    // image share one part.
                    Uri BlipUri = new Uri("../media/image" + (ParentWorksheet.WorksheetNumber + 1) + "_" + (Picture._ImageIndex + 1).ToString() + ".jpeg", UriKind.Relative);
                    // The relationship id returned here is what r:embed refers to, and it links
                    // this anchor to the image part.
                    Relationship ImageRelation = Drawing.CreateRelationship(BlipUri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                    sw.Write(@"<xdr:blipFill><a:blip xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" r:embed=""" + ImageRelation.Id + @""" />");
                    sw.Write(@"<a:stretch><a:fillRect /></a:stretch></xdr:blipFill>");
                    sw.Write(@"<xdr:spPr bwMode=""auto""><a:prstGeom prst=""rect""><a:avLst /></a:prstGeom></xdr:spPr></xdr:pic><xdr:clientData /></xdr:twoCellAnchor>");
                }
                else if (Picture.ImageType == ImageTypeEnum.Chart)
                {
                    // Charts are numbered from 1 in list order, and the sheet's number and this one
                    // name both the relationship target and the chart part, as chart1_1.xml.
                    ++NumberOfChart;
                    sw.Write(@"<xdr:graphicFrame macro=""""><xdr:nvGraphicFramePr><xdr:cNvPr ");
                    sw.Write("id=\"" + Picture.Id.ToString() + "\" ");
                    sw.Write("name=\"" + _package.XmlValidateString(Picture.Name ?? "") + "\" ");
                    sw.Write("descr=\"" + _package.XmlValidateString(Picture.Descriptor ?? "") + "\" />");
                    sw.Write(@"<xdr:cNvGraphicFramePr><a:graphicFrameLocks /></xdr:cNvGraphicFramePr></xdr:nvGraphicFramePr>");
                    // The frame's offset and extent are written as zero; placement comes from the
                    // anchor's from and to cells.
                    sw.Write(@"<xdr:xfrm><a:off x=""0"" y=""0"" /><a:ext cx=""0"" cy=""0"" /></xdr:xfrm>");
                    sw.Write(@"<a:graphic><a:graphicData uri=""http://schemas.openxmlformats.org/drawingml/2006/chart"">");
                    Uri ChartUri = new Uri("../charts/chart" + (ParentWorksheet.WorksheetNumber + 1) + "_" + NumberOfChart.ToString() + ".xml", UriKind.Relative);
                    Relationship ChartRelation = Drawing.CreateRelationship(ChartUri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart");
                    sw.Write(@"<c:chart xmlns:c=""http://schemas.openxmlformats.org/drawingml/2006/chart"" xmlns:r=""http://schemas.openxmlformats.org/officeDocument/2006/relationships"" r:id=""" + ChartRelation.Id + @""" />");

                    sw.Write("</a:graphicData></a:graphic></xdr:graphicFrame><xdr:clientData /></xdr:twoCellAnchor>");
                    // The chart's own part is written now, at the URI the relationship above
                    // points to.
                    CreateXmlChart(_package, ChartUri, ComprOpt, Picture);
                }
            }
            sw.Write("</xdr:wsDr>");
            // Flushed so memstream holds the whole drawing XML before its bytes are taken below.
            sw.Flush();
            // Every distinct image is written once, always re-encoded as JPEG, as image1_1.jpeg,
            // image1_2.jpeg and so on, the first number being the sheet's.
            for (int i = 0; i < this.OriginalImageList.Count; ++i)
            {
                // Absolute path under /xl/media, the same file that the ../media blip targets
                // above resolve to.
                Uri ListPictureUri = new Uri("/xl/media/image" + (ParentWorksheet.WorksheetNumber + 1) + "_" + (i + 1).ToString() + ".jpeg", UriKind.Relative);
                PackagePart ListPicturePart = _package.CreatePart(ListPictureUri, "image/jpeg");
                ListPicturePart.compression = ComprOpt;
                MemoryStream bitmapmemstream = new MemoryStream();
                OriginalImageList[i].Save(bitmapmemstream, System.Drawing.Imaging.ImageFormat.Jpeg);
                ListPicturePart.PartData = bitmapmemstream.ToArray();
                bitmapmemstream.Close();
                bitmapmemstream.Dispose();
            }
            // The drawing part's data is set last, after all chart and image parts have been
            // created.
            Drawing.PartData = memstream.ToArray();
            memstream.Close();
            memstream.Dispose();
        }

        /// <summary>
        /// Запись XML-файла диаграмм.
        /// </summary>
        /// <param name="_package">Пакет Office 2007 </param>
        /// <param name="UriChart">Адрес где нужно записать XML-файл</param>
        /// <param name="ComprOpt">Опции компрессии </param>
        /// <param name="Picture">Картинка диаграмма.</param>
        internal void CreateXmlChart(Package _package, Uri UriChart, CompressionOption ComprOpt, ExcelPicture Picture)
        {
            // For example, ../charts/chart1_2.xml becomes /xl/charts/chart1_2.xml.
            UriChart = new Uri(UriChart.OriginalString.Replace("..", "/xl"), UriKind.Relative);
            PackagePart Chart = _package.CreatePart(UriChart, "application/vnd.openxmlformats-officedocument.drawingml.chart+xml");
            Chart.compression = ComprOpt;
            XmlDocument ChartDocument = Picture.Chart.ChartXmlDoc;
            MemoryStream ChartMemoryStream = new MemoryStream();
            System.Xml.XmlTextWriter xtw = new XmlTextWriter(ChartMemoryStream, System.Text.Encoding.UTF8);
            xtw.Indentation = 0;
            // Saved with zero indentation; the chart XML is the picture's own document, written as
            // it stands.
            ChartDocument.Save(xtw);
            Chart.PartData = ChartMemoryStream.ToArray();
        }

        /// <summary>
        /// Index is a position in the image list, as held in a picture's _ImageIndex, not a picture
        /// position.
        /// </summary>
        internal Image GetImage(int Index)
        {
            return this.OriginalImageList[Index];
        }


        /// <summary>
        /// Finds a picture by Id rather than by position and removes the first match, returning
        /// false if no picture has that Id. Unlike RemoveAt, it leaves the image list, the other
        /// Ids and the names as they are.
        /// </summary>
        public bool Remove(int PictureId)
        {
            for (int i = 0; i < ExcelPictureList.Count; ++i)
            {
                if (ExcelPictureList[i].Id == PictureId)
                {
                    ExcelPictureList.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool RemoveAt(int PictureIndex)
        {
            // Only the upper bound is checked here.
            if (PictureIndex >= Count)
                return false;
            else
            {
                // Counts how many pictures share this picture's image, this one included, to
                // decide whether the image itself must go.
                int imageIndex = ExcelPictureList[PictureIndex]._ImageIndex;
                int imageUseCount = 0;
                foreach (ExcelPicture item in ExcelPictureList)
                {
                    if (item._ImageIndex == imageIndex)
                    {                       
                        ++imageUseCount;
                    }
                }
                // Shared image: only the picture is removed. Later pictures move down one Id and
                // are renamed from the new Id, so Id 5 becomes 4 and the name ends in 3.
                if (imageUseCount > 1)
                {
                    this.ExcelPictureList.RemoveAt(PictureIndex);
                    for (int i = PictureIndex; i < this.ExcelPictureList.Count; ++i)
                    {
                        this.ExcelPictureList[i].Id -= 1;
                        this.ExcelPictureList[i].Name = "Picture"+(this.ExcelPictureList[i].Id - 1).ToString();
                    }
                }

                else
                {
                    // This was the image's only user, so the image is dropped. Earlier and later
                    // pictures pointing past it shift their _ImageIndex down by one so the indices
                    // stay aligned.
                    this.OriginalImageList.RemoveAt(imageIndex);
                    this.ExcelPictureList.RemoveAt(PictureIndex);
                    // Pictures before the removed one keep their Ids and names; only their image
                    // positions may shift.
                    for (int i = 0; i < PictureIndex; ++i)
                        if (ExcelPictureList[i]._ImageIndex > imageIndex)
                            ExcelPictureList[i]._ImageIndex -= 1;
                    // Later pictures each lose one from their Id and are renamed from it, as in
                    // the shared branch.
                    for (int i = PictureIndex; i < this.ExcelPictureList.Count; ++i)
                    {
                        if (ExcelPictureList[i]._ImageIndex >= imageIndex)
                        {
                            this.ExcelPictureList[i]._ImageIndex -= 1;
                        }
                        this.ExcelPictureList[i].Id -= 1;
                        this.ExcelPictureList[i].Name = "Picture " + (this.ExcelPictureList[i].Id-1).ToString();
                    }

                }

                return true;
            }
        }

        /// <summary>
        /// Number of pictures, not of images; CountOriginalImage gives that.
        /// </summary>
        public int Count
        {
            get
            {
                return this.ExcelPictureList.Count;
            }

        }

        /// <summary>
        /// Number of entries in the image list, which is also how many JPEG media parts
        /// CreateXmlDrawing writes.
        /// </summary>
        internal int CountOriginalImage
        {
            get
            {
                return OriginalImageList.Count;
            }
        }
        /// <summary>
        /// Доступ к коллекции картинок по индексу. Default property.
        /// </summary>
        /// <param name="Index">Индекс картинки.</param>
        /// <returns>Возвращает экземпляр класса ExcelPicture, реепрезентирующий картинку.</returns>
        public ExcelPicture this[int Index]
        {
            get
            {

                return ExcelPictureList[Index];
            }
            // Replaces the picture at that position directly; Ids, names and the image list are
            // not adjusted.
            set
            {
                ExcelPictureList[Index] = value;
            }
        }
    }

}
