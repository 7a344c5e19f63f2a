/*
 * Keeps the workbook's fills in an array whose positions are the fill indexes. One constructor
 * reads them from a fills element. The other builds them from an XF table: it reserves two default
 * fills, shares equal fills, and writes each XF's fill index back into that table.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel 
{
    internal class XmlFillCollection
    {
        private XmlFill[] XmlFillList;

        public XmlFillCollection()
        {
            XmlFillList = new XmlFill[0];
        }

        public XmlFillCollection(XmlNode XmlFillsTag)
        {
            XmlAttribute CountAttribute = XmlFillsTag.Attributes["count"];
            if (CountAttribute == null)
                throw new ExcelDataFormatException("Not found \"count\" attribute of fills.");
            // Count must lie between 0 and the number of child nodes. Only the first Count
            // children are read, and each must be a fill element. Example: count="2" with three
            // fill children reads two fills.
            int Count = Convert.ToInt32(CountAttribute.Value);
            XmlNodeList XmlFillTags = XmlFillsTag.ChildNodes;
            if (Count < 0 || Count > XmlFillTags.Count)
                throw new ExcelDataFormatException("Incorrect value of \"count\" attribute of fills. Value = " + Count + ".");
            XmlFillList = new XmlFill[Count];
            
            for (int i = 0; i < Count; i++)
            {
                if (XmlFillTags[i].Name != "fill")
                    throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + XmlFillTags[i].Name);
                XmlFillList[i] = new XmlFill(XmlFillTags[i]);
            }
        }

        public XmlFillCollection(XFCollection XfTable)
        {
            //Добавить стандартные fills
            //Перекодировать все индексы
            XmlFill NewFill;
            List<XmlFill> TableFill = new List<XmlFill>();
            // Indexes 0 and 1 are reserved, both with default colours: no fill, and Gray125, which
            // GetPatternFill writes as gray125.
            TableFill.Add(new XmlFill((byte)TypeOfFillPattern.None, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));
            TableFill.Add(new XmlFill((byte)TypeOfFillPattern.Gray125, ColorPalette.KnownColor_Window, ColorPalette.KnownColor_ActiveBorder));

            // Standard fills map to index 0, and other fills reuse the first equal entry or are
            // appended. Example: XFs whose fills come out as standard, solid red, and solid red
            // again get indexes 0, 2 and 2.
            for (int i = 0; i < XfTable.Count; i++)
            {                
                NewFill = new XmlFill(XfTable[i]);
                if (!NewFill.IsStandart)
                {
                    // Contains and == both compare values, so the first equal entry is reused. A
                    // Gray125 fill with default colours finds index 1.
                    if (TableFill.Contains(NewFill))
                    {
                        for (int j = 0; j < TableFill.Count; j++)
                            if (TableFill[j] == NewFill)
                            {
                                XfTable[i].IndPatternFill = j;
                                break;
                            }
                    }
                    else
                    {
                        TableFill.Add(NewFill);
                        XfTable[i].IndPatternFill = TableFill.Count - 1;
                    }
                }
                else
                    XfTable[i].IndPatternFill = 0;
            }

            // The list is copied in order, so every index already written into the XF table still
            // points at its fill.
            XmlFillList = new XmlFill[TableFill.Count];
            for (int i = 0; i < TableFill.Count; i++)
                XmlFillList[i] = TableFill[i];

        }

        /// <summary>
        /// Index is a fill index as stored in IndPatternFill, and an out-of-range value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public XmlFill this[int Index]
        { get { return XmlFillList[Index]; } }

        public int Count
        { get { return XmlFillList.Length; } }


    }
}
