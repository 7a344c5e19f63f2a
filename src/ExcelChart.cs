/*
 * Holds the XML document of a chart belonging to a picture. The two-argument constructor loads it
 * from a package part's bytes; the one-argument constructor leaves ChartXmlDoc null until it is
 * set.
 */
using System.Xml;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Class represented the chart.
    /// </summary>
    internal class ExcelChart
    {
        private ExcelPicture _ParentPicture;
        private XmlDocument _ChartXmlDoc;

        public ExcelChart(ExcelPicture ParentPicture)
        {
            _ParentPicture = ParentPicture;
        }

        public ExcelChart(ExcelPicture ParentPicture, PackagePart ChartingPart)
        {
            _ParentPicture = ParentPicture;

            XmlDocument xml = new XmlDocument();
            // With a null resolver, Load does not fetch external entities or DTDs referenced by
            // the part.
            xml.XmlResolver = null;

            xml.Load(new MemoryStream(ChartingPart.PartData));

            ChartXmlDoc = xml;
        }

        internal XmlDocument ChartXmlDoc
        {
            get { return _ChartXmlDoc; }
            set { _ChartXmlDoc = value; }
        }
    }

}
