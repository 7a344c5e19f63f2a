/*
 * Keeps width, hidden flag and cell style for each column of one worksheet in a list sorted by
 * zero-based column index. The list is filled from XML column elements or from binary column
 * records, and written back as binary records. Stored widths are the XML width times 256, while
 * the public width members use 7 for every 256 stored, converting both ways. Reading through the
 * indexer or GetColumnDescriptor creates a default entry for a missing column, so Count, Values
 * and WriteTo include every column ever looked up. Set the default width before the XML path runs,
 * since columns without a custom width copy it at that moment.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;

namespace Docs.Excel
{
	/// <summary>
	///		This class used as container for ColumnDescriptor
	/// </summary>
	internal class ColumnInfoCollection
	{
		#region Fields
        private ExcelWorksheet ParentWorksheet;
        /// <summary>
        /// Keyed by column index; WriteTo and Values emit entries in this sorted order, and the
        /// shift methods rely on each key equalling its descriptor's ColumnIndex.
        /// </summary>
        private SortedList<int, ColumnDescriptor> columnDescriptorList;
		///<summary>
		///Default width of the colum.
		///</summary>
		private short			DefColWidth;
		#endregion

		public ColumnInfoCollection( ExcelWorksheet Worksheet )
		{
            ParentWorksheet = Worksheet;
            columnDescriptorList = new SortedList<int, ColumnDescriptor>();
		}

        /// <summary>
        /// Every child node is treated as one column element, and its min..max span gets one
        /// descriptor per column. Values are parsed with the en-US culture, so a decimal point
        /// reads the same on any machine. outlineLevel, phonetic and collapsed are accepted but
        /// ignored, and any other attribute throws. Absent attributes keep the zeros set at the top
        /// of the loop.
        /// </summary>
        public void AddColumnInfo(XmlNode XmlColumnInfo)
        {
            NumberStyles readFloatingPoint = System.Globalization.NumberStyles.Any;
            CultureInfo usCulture = new CultureInfo("en-US", false);
            XmlNodeList childNodes = XmlColumnInfo.ChildNodes;
            foreach (XmlNode columnNode in childNodes)
            {
                int firstIndex = 0;
                int lastIndex = 0;
                double width = 0;
                byte customWidth = 0;
                int style = 0;
                byte hidden = 0;
                byte bestFit = 0;
                XmlAttributeCollection Attributes = columnNode.Attributes;
                foreach (XmlAttribute attribute in Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "min":
                            // min and max must parse as int and lie in 0..16384; anything else
                            // throws.
                            if (!int.TryParse(attribute.Value, out firstIndex) || firstIndex < 0 || firstIndex > 16384) throw new ExcelDataFormatException("Incorrect value of min - attribute. Value of min - attribute = " + attribute.Value + ".");
                            break;
                        case "max":
                            if (!int.TryParse(attribute.Value, out lastIndex) || lastIndex < 0 || lastIndex > 16384) throw new ExcelDataFormatException("Incorrect value of max - attribute. Value of max - attribute = " + attribute.Value + ".");
                            break;
                        case "width":
                            if (!double.TryParse(attribute.Value, readFloatingPoint, usCulture, out width)) throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + attribute.Value + ".");
                            break;
                        case "style":
                            if (!int.TryParse(attribute.Value, out style)) throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + attribute.Value + ".");
                            break;
                        case "customWidth":
                            // XmlBoolean.ToBit turns the attribute text into a string that
                            // byte.TryParse must accept; customWidth is then compared with 1,
                            // while hidden and bestFit are stored as given.
                            if (!byte.TryParse(XmlBoolean.ToBit(attribute.Value), out customWidth)) throw new ExcelDataFormatException("Incorrect value of width - attribute. Value of width - attribute = " + attribute.Value + ".");
                            break;
                        case "hidden":
                            if (!byte.TryParse(XmlBoolean.ToBit(attribute.Value), out hidden)) throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + attribute.Value + ".");
                            break;
                        case "bestFit":
                            if (!byte.TryParse(XmlBoolean.ToBit(attribute.Value), out bestFit)) throw new ExcelDataFormatException("Incorrect value of hidden - attribute. Value of hidden - attribute = " + attribute.Value + ".");
                            break;
                        case "outlineLevel":
                        case "phonetic":
                        case "collapsed":
                            break;
                        default:
                            throw new ExcelDataFormatException("Unknown attribute of col tag. Name of unknown attribute - " + attribute.Name + ".");
                    }
                }
                // With customWidth 1 the XML width is scaled by 256, so 9.140625 becomes 2340;
                // otherwise any width attribute is dropped and the current default width is used.
                if (customWidth == 1) width *= 256;
                else width = DefColWidth;
                // Keys are index - 1, so min 1 and max 3 fill keys 0, 1 and 2; an entry already
                // under a key is replaced.
                for (int index = firstIndex; index <= lastIndex; index++)
                {
                    // Each column gets its own style object, built from the workbook XF table
                    // entry at style plus 21.
                    BasicExcelCellStyle cellStyle = new BasicExcelCellStyle(ParentWorksheet.ParentWbook.XfTable[style + 21], new BasicExcelCell(ParentWorksheet));
                    // The double width is truncated to int here.
                    ColumnDescriptor colDesc = new ColumnDescriptor(index - 1, (int)width, hidden, cellStyle);
                    colDesc.bestFit = bestFit;
                    columnDescriptorList[index - 1] = colDesc;
                }
            }
        }

		/// <summary>
		///		This method add column info in column descriptor collection 
		/// </summary>
		/// <param name="ColInfo">
		///		Object with column info 
		///		</param>
		public void			AddColumnInfo( ColInfo ColInfo )
		{
			ColumnDescriptor ColumnInfo;
            // Unlike the XML path, the record's column numbers are used as keys unchanged, its
            // width is stored as given and its XF index is used without an offset.
            for (int i = ColInfo.FirstColumn; i <= ColInfo.LastColumn; i++)
            {
                BasicExcelCellStyle cellStyle = new BasicExcelCellStyle(ParentWorksheet.ParentWbook.XfTable[ColInfo.XFIndex], new BasicExcelCell(ParentWorksheet));
                ColumnInfo = new ColumnDescriptor(i, ColInfo.Width, ColInfo.Hidden, cellStyle);
                columnDescriptorList[i] = ColumnInfo;
            }
		}

		/// <summary>
		///		Column descriptor collection
		/// </summary>
		public ColumnDescriptor	this[ int Index ]
		{
			get
			{
                // A missing column is stored with the default width, not hidden, and the
                // worksheet's empty-cell XF, so reading grows the collection.
                if (columnDescriptorList.ContainsKey(Index)) return columnDescriptorList[Index];
                BasicExcelCellStyle cellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell, new BasicExcelCell(ParentWorksheet));
                columnDescriptorList[Index] = new ColumnDescriptor(Index, DefColWidth, 0, cellStyle);
                return columnDescriptorList[Index];
			}
		}

        /// <summary>
        /// Column descriptor collection.
        /// </summary>
        public ColumnDescriptor[] Values
        {
            get
            {
                // Returns a new array in ascending column order; replacing array items does not
                // change the collection.
                ColumnDescriptor[] descriptors = new ColumnDescriptor[columnDescriptorList.Count];
                columnDescriptorList.Values.CopyTo(descriptors, 0);
                return descriptors;
            }
        }

		/// <summary>
		///		Number of column descriptors in collection
		/// </summary>
		public int				Count
		{
			get
			{
				return columnDescriptorList.Count;
			}
		}

		/// <summary>
		///		This property return and write default column width
		/// </summary>
		/// <exception cref="XLS.ExcelException">
		///		Incorrect width of column.
		///	</exception>
		public short	DefColumnWidth
		{
			get
			{
				// Integer division drops any fraction before scaling by 7: a stored 2341 gives 9
				// and then 63.
				short temp = (short)( DefColWidth / 256 );
				return (short)( temp * 7 );
			}
			set
			{
				// value / 7 * 256 is rounded to nearest by Convert.ToInt16: 64 gives 2340.57 and
				// stores 2341, which the getter reads back as 63.
				if( value < 0 | value > 32767) throw new ExcelException( "Incorrect width of column." );
				double temp = value / (double) 7;
				DefColWidth = Convert.ToInt16( temp * 256 );
			}
		}

		/// <summary>
		///		This method return column width
		/// </summary>
		/// <param name="ColIndex">
		///		index of column
		///		</param>
		/// <returns>
		///		width of column
		///		</returns>
		public int		GetColumnWidth( int ColIndex )
		{
            // A stored width is converted back and rounded up: 2341 / 256 * 7 = 64.01 returns 65,
            // while 2340 gives 63.98 and returns 64. Columns without an entry report the default
            // and no entry is made.
            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                double d = (double)columnDescriptorList[ColIndex].ColumnWidth / 256;
                double ret = d * 7;

                double val1 = Math.Truncate(ret);
                if (ret - val1 != 0) val1++;
                return (int)val1;
            }
			return DefColumnWidth;
		}

		/// <summary>
		///		This method set column width
		/// </summary>
		/// <param name="ColIndex">
		///		index of column
		///		</param>
		/// <param name="ColWidth">
		///		new width of the column
		///		</param>
		public void		SetColumnWidth( int ColIndex, int ColWidth )
		{
			// A width equal to the current default resets an existing entry to the stored default
			// and creates none for a missing column.
			if( ColWidth == DefColumnWidth )
			{	
				SetDefColumnWidth( ColIndex );
				return;
			}
			double num1 = ColWidth / (double) 7;
			// For example 64 gives 2340.57, which Convert.ToInt32 rounds to 2341.
			int width = Convert.ToInt32( num1 * 256 );
            ColumnDescriptor colDesc;
            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                // Writing the descriptor back after the change keeps the update whether
                // ColumnDescriptor is a value or a reference type.
                colDesc = columnDescriptorList[ColIndex];
                colDesc.ColumnWidth = width;
                columnDescriptorList[ColIndex] = colDesc;
            }
            else
            {
                BasicExcelCellStyle cellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell, new BasicExcelCell(ParentWorksheet));
                colDesc = new ColumnDescriptor(ColIndex, width, 0, cellStyle);
                columnDescriptorList[ColIndex] = colDesc;
            }
		}

		/// <summary>
		///		This method set default for column width to column
		/// </summary>
		/// <param name="ColIndex">
		///		index of column
		///		</param>
		public void		SetDefColumnWidth( int ColIndex )
		{
            // Only an existing entry changes; other columns already fall back to the default in
            // GetColumnWidth.
            if (columnDescriptorList.ContainsKey(ColIndex))
            {
                ColumnDescriptor Desc = columnDescriptorList[ColIndex];
                Desc.ColumnWidth = DefColWidth;
                columnDescriptorList[ColIndex] = Desc;
            }
		}

		public ColumnDescriptor GetColumnDescriptor( int index )
		{
            // Same lazy creation as the indexer: the default entry stays in the list afterwards.
            if (!columnDescriptorList.ContainsKey(index))
            {
                BasicExcelCellStyle cellStyle = new BasicExcelCellStyle(ParentWorksheet.XFEmptyCell, new BasicExcelCell(ParentWorksheet));
                ColumnDescriptor colDesc = new ColumnDescriptor(index, DefColWidth, 0, cellStyle);
                columnDescriptorList[index] = colDesc;
            }
			return columnDescriptorList[index];
		}

        /// <summary>
        /// Drops the descriptor keyed Index, then moves each descriptor keyed above Index down one
        /// key and keeps its ColumnIndex equal to the new key.
        /// </summary>
        internal void RemoveColumnInfo(int Index)
        {
            // With Index gone each new key is free, so the live key list keeps its count.
            columnDescriptorList.Remove(Index);
            IList<int> keys = columnDescriptorList.Keys;
            ColumnDescriptor descriptor;
            // For example keys 0, 2, 3, 5 with Index 2 become 0, 2, 4: 3 moves to the freed 2,
            // then 5 moves to 4.
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i] > Index)
                {
                    descriptor = columnDescriptorList[keys[i]];
                    descriptor.ColumnIndex--;
                    columnDescriptorList.Remove(keys[i]);
                    columnDescriptorList[descriptor.ColumnIndex] = descriptor;
                }
            }
        }

        internal void InsertColumnDescriptor(int index, ColumnDescriptor descriptor)
        {
            // The loop walks the keys downward so each entry is moved up before its slot is
            // overwritten; keys may have gaps.
            IList<int> keys = columnDescriptorList.Keys;
            for (int i = keys.Count - 1; i >= 0 && keys[i] >= index; i--)
            {
                ColumnDescriptor moved = columnDescriptorList[keys[i]];
                // The post-increment removes the old key, which must equal ColumnIndex, and the
                // next line stores under the raised one. Keys 1, 2, 5 with index 2 end as 1, 2, 3,
                // 6, with the new descriptor taking 2.
                columnDescriptorList.Remove(moved.ColumnIndex++);
                columnDescriptorList[moved.ColumnIndex] = moved;
            }
            // The descriptor is stored as given; its own ColumnIndex is not set here.
            columnDescriptorList[index] = descriptor;
        }

		/// <summary>
		///		This method rewrite information about objects of this class
		/// </summary>
		/// <param name="writer">
		///		Stream for work with file
		///		</param>
		public void		WriteTo( WorkbookWriter writer )
		{
			// DefColumnWidth
			writer.NotCryptedWrite( (short) 085 );
			// Record headers go out through NotCryptedWrite and bodies through Write. The body
			// here is one short from the stored default: 2340 * 7 / 256 = 63, then 63 / 8 = 7 with
			// integer division.
			writer.NotCryptedWrite( (short) 2 );
			writer.Write( (short) ( (short) ( DefColWidth * 7 / 256) / 8 ) );
            int[] keys;
            // At most the first 255 keys, in ascending order, are written; later columns are left
            // out of the output.
            if (columnDescriptorList.Keys.Count < 255)
            {
                keys = new int[columnDescriptorList.Count];
                columnDescriptorList.Keys.CopyTo(keys, 0);
            }
            else
            {
                keys = new int[255];
                for (int i = 0; i < 255; i++)
                    keys[i] = columnDescriptorList.Keys[i];
            }
			for( int i = 0 ; i < keys.Length ; i++ )
			{
				// Each column gets its own record with a length field of 12 and Min and Max both
				// set to its key, so neighbouring columns with equal settings are not joined into
				// one range.
				writer.NotCryptedWrite( (short) 0x007D );
				writer.NotCryptedWrite( (short) 0x000C );
				writer.Write( (short) keys[i] );	// Min
				writer.Write( (short) keys[i] );	// Max
				writer.Write( (short) columnDescriptorList[keys[i]].ColumnWidth );
                writer.Write(columnDescriptorList[keys[i]].ColumnStyle.IndXF);
				writer.Write( (short) columnDescriptorList[keys[i]].Hidden );
				writer.Write( (short) 0 );		// Options 
			}
		}
	}
}
