using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Docs.Excel
{
	/// <summary>
	///		This class contains information about all columns
	/// </summary>
	public class ExcelCellCollection
	{
		#region Fields
		private ExcelWorksheet		ParentWsheet;
		private ExcelRowCollection	Rows;
		#endregion

        internal ExcelCellCollection(ExcelWorksheet Wsheet)
		{
			ParentWsheet = Wsheet;
			Rows = Wsheet.Rows;
		}

		public ExcelCell		this[ int RowIndex, int ColumnIndex ]
		{
			get
			{
				// Indexes are zero-based: rows 0 to 1048575 and columns 0 to 16383.
				if( RowIndex < 0 || RowIndex > 1048575 ) throw new ExcelRowIndexException( "Incorrect index of excel row." );
				if( ColumnIndex < 0 || ColumnIndex > 16383 ) throw new ExcelColumnIndexException( "Incorrect index of excel column." );
				return Rows[ RowIndex ].Cells[ ColumnIndex ];
			}
		}

		public ExcelCell		this[ int TopLeftRowIndex, int TopLeftColumnIndex, int BottomRightRowIndex, int BottomRightColumnIndex ]
		{
			get
			{
				// Swapping lets the corners be given in any order. Cells are collected row by row.
				if( TopLeftRowIndex > BottomRightRowIndex ) Transposition( ref TopLeftRowIndex, ref BottomRightRowIndex );
				if( TopLeftColumnIndex > BottomRightColumnIndex ) Transposition( ref TopLeftColumnIndex, ref BottomRightColumnIndex );
                List<BasicExcelCell> cells = new List<BasicExcelCell>();
				for( int i = TopLeftRowIndex ; i <= BottomRightRowIndex ; i++ )
				{
					for( int j = TopLeftColumnIndex ; j <= BottomRightColumnIndex ; j++ )
					{
						cells.Add( ( Rows[ i ] )[ j ] );
					}
				}
				return new ExcelCell( ParentWsheet, cells );
			}
		}

		public ExcelCell		this[ string Index ]
		{
			get
			{
				// "B3" addresses one cell and "A1:C3" a range. Two or more colons throw. Only a
				// range rejects merged cells.
				Index = Index.Trim();
				string[] res_index = Index.Split( ':' );
				switch( res_index.Length )
				{
					case 1:
						ExcelCellAddress addr = GetSimpleIndex( Index, ParentWsheet.WorksheetNumber );	
						return Rows[ addr.RowIndex ].Cells[ addr.ColumnIndex ];
					case 2:
						ExcelCellAddress[] cellAddr = GetComplexIndex( res_index, ParentWsheet.WorksheetNumber );		
                        List<BasicExcelCell> cells = new List<BasicExcelCell>();
						for( int i = 0 ; i < cellAddr.Length ; i++ )
						{
                            BasicExcelCell excelCell = Rows[cellAddr[i].RowIndex][cellAddr[i].ColumnIndex];
                            if (excelCell.IsMerged) throw new ExcelCellRangeException("The range has merged cells."); 
							cells.Add( excelCell );
						}
						return new ExcelCell( ParentWsheet, cells );
					default: throw new ExcelCellIndexException( "Incorrect index of cell." );
				}
			}
		}

        /// <summary>
		/// Method moves cell in another row and another column number as there aren't formulas recount.
		/// </summary>
		/// <param name="RowIndex">Source row index.</param>
		/// <param name="ColumnIndex">Source column index.</param>
		/// <param name="RowPosition">Destination row index.</param>
        /// <param name="ColumnPosition">Destination column index.</param>
        public void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition)
        {
            // The public overload never recounts formulas.
            MoveCell(RowIndex, ColumnIndex, RowPosition, ColumnPosition, false);
        }

        /// <summary>
        /// Method moves cell in another row and another column number as there aren't formulas recount.
        /// </summary>
        /// <param name="RowIndex">Source row index.</param>
        /// <param name="ColumnIndex">Source column index.</param>
        /// <param name="RowPosition">Destination row index.</param>
        /// <param name="ColumnPosition">Destination column index.</param>
        /// <param name="IsRecountFormulas">Indicates, that there will be formulass recountness or not.</param>
        internal void MoveCell(int RowIndex, int ColumnIndex, int RowPosition, int ColumnPosition, bool IsRecountFormulas)
        {
            BasicExcelCell Source = Rows[RowIndex][ColumnIndex];
            // The moved cell's address is updated first so it matches its new slot. The source
            // slot gets a new empty cell, and then the destination cell is replaced, so a cell
            // moved onto its own slot is kept.
            Source.CellIndex = new ExcelCellAddress(RowPosition, ColumnPosition, Source.CellIndex.WsheetIndex);
            Rows[RowIndex][ColumnIndex] = new BasicExcelCell(new BasicExcelCellStyle(ParentWsheet.XFEmptyCell, null), ParentWsheet, RowIndex,
                                                              ColumnIndex);

            Rows[RowPosition][ColumnPosition] = Source;
            if (IsRecountFormulas) ParentWsheet.ParentWbook.RecountFormulas();
        }

		/// <summary>
		///		This method return Count of rows in the worksheet
		///	</summary>
		/// <value>
		///		rows count
		///	</value>
		public int		Height
		{
			get
			{
				return Rows.LastRow;
			}
		}

		/// <summary>
		///		This method return Count of columns in the worksheet
		///	</summary>
		/// <value>
		///		columns count
		///	</value>
		public int		Width
		{
			get
			{
				return Rows.LastColumnIndex;
			}
		}
        

		#region Private members
		internal static ExcelCellAddress GetSimpleIndex( string address, int WorksheetNumber )
		{
			address = address.ToLower();
			// After lowering case, any first character below 'a', such as a digit, is rejected.
			if( address[ 0 ] < 'a' ) throw new ExcelColumnIndexException( "Incorrect index of column." );
			Match match_a = Regex.Match( address, @"\b[a-z]+" );
			Match match_d = Regex.Match( address, @"[0-9]+\b" );
			// Row numbers are one-based, so "0" is rejected and the parsed value is reduced by
			// one.
			if( match_d.Value == "0" ) throw new ExcelRowIndexException( "Incorrect index of row." );
			int col = ExcelColumn.ColumNameToIndex( match_a.Value );
			int row = 0;
            int.TryParse(match_d.Value, out row);
			row--;
			return new ExcelCellAddress( row, col, (short) WorksheetNumber );
		}

		internal static ExcelCellAddress[] GetComplexIndex( string[] address, int WorksheetNumber )
		{
			// Expects exactly two parts, which the single-colon split in the indexer guarantees.
			ExcelCellAddress[] addr = new ExcelCellAddress[ 2 ];
			for( int i = 0 ; i < address.Length ; i++ )
				addr[ i ] = GetSimpleIndex( address[ i ], WorksheetNumber );
			int rowFrom, rowTo, colFrom, colTo;
			rowFrom = addr[ 0 ].RowIndex;
			colFrom = addr[ 0 ].ColumnIndex;
			rowTo = addr[ 1 ].RowIndex;
			colTo = addr[ 1 ].ColumnIndex;
			if( rowFrom > rowTo ) Transposition( ref rowFrom, ref rowTo );
			if( colFrom > colTo ) Transposition( ref colFrom, ref colTo );
			int rowCount = rowTo - rowFrom + 1;
			int colCount = colTo - colFrom + 1;
			// Row-major order. For example, B2:C3 gives 4 addresses: B2, C2, B3, C3.
			ExcelCellAddress[] cells = new ExcelCellAddress[ rowCount * colCount ];
			int k = 0;
			for( int i = rowFrom ; i <= rowTo; i++ )
			{
				for( int j = colFrom ; j <= colTo; j++ )
				{
					cells[ k ] = new ExcelCellAddress( i, j, WorksheetNumber );
					k++;
				}
			}
			return cells;
		}

		private static void Transposition( ref int FirstNum, ref int SecondNum )
		{
			int temp = FirstNum;
			FirstNum = SecondNum;
			SecondNum = temp;
		}
		#endregion
	}
}
