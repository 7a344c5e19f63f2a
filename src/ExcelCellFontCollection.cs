using System;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	internal class ExcelCellFontCollection
	{
		public ExcelCellFontCollection()
		{
			FontList = new SortedList<short, ExcelCellFont>();
		}

        public void AddXmlFonts(XmlNode XmlFontCollection)
        {
            XmlNodeList children = XmlFontCollection.ChildNodes;
            foreach (XmlNode child in children)
            {
                // Only font children are allowed.
                if (child.Name != "font") throw new ExcelDataFormatException("Unknown child elements of numFmts. Name of unknown child elements - " + child.Name);
                // Added without a duplicate check, so keys follow file order.
                AddFont(new ExcelCellFont(child), false);
            }
        }

        /// <summary>
        /// This method returns index of font in collection
        /// </summary>
        /// <param name="Font">Font</param>
        /// <returns>Index of font in collection</returns>
        public short    GetFontIndex(ExcelCellFont Font)
        {
            // The font must be present. Otherwise IndexOfValue returns -1 and the key lookup
            // throws.
            int index = FontList.IndexOfValue(Font);
            IList<short> IndexList = FontList.Keys;
            return IndexList[index];
        }

		/// <summary>
		///		This method add new font to the collection. If doesn't exist such font then add otherwise return index of existing font.
		/// </summary>
		/// <param name="NewFont">
		///		New Font
		///		</param>
        /// <param name="IsCheck">
        ///		Indicates whether should be preformed font existing chech.
        ///		</param>
		/// <returns>
		///		font index
		///		</returns>
        public short   AddFont(ExcelCellFont NewFont, bool IsCheck)
		{
            short fontIndex;
            if (IsCheck)
            {
                int index = FontList.IndexOfValue(NewFont);
                if (index != -1)
                {
                    IList<short> IndexList = FontList.Keys;
                    fontIndex = IndexList[index];
                }
                else
                    fontIndex = Add(NewFont);
            }
            else
                fontIndex = Add(NewFont);

            return fontIndex;
		}

        internal short Add(ExcelCellFont NewFont)
        {
            // Key 4 is never used, so the fifth font gets key 5. Count-based keys stay unique
            // because fonts are only added or cleared.
            short index = (short)FontList.Count;
            if (index >= 4) index++;
            FontList.Add(index, NewFont);
            return index;
        }

		internal void Clear()
		{
			FontList.Clear();
		}

		internal ExcelCellFont this[ int Index ]
		{
			get
			{
				// Takes a font key, not a position. From the fifth font on, the two differ.
				return FontList[ (short) Index ];
			}
		}

		public int Count
		{
			get
			{
				return FontList.Count;
			}
		}

		internal short[] Keys
		{
			get
			{
				short[] keys = new short[ FontList.Count ];
				IList<short> IndexList = FontList.Keys;
				IndexList.CopyTo( keys, 0 );
				return keys;
			}
		}

		/// <summary>
		/// Fonts are written in ascending key order.
		/// </summary>
		public void WriteTo( WorkbookWriter writer )
		{
            IList<short> IndexList = FontList.Keys;
            for (int i = 0; i < IndexList.Count; i++)
                FontList[IndexList[i]].WriteTo(writer);
		}

		private SortedList<short, ExcelCellFont> FontList;
	}
}
