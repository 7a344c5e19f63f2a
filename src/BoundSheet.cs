using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	///		This class contains informations about all article of class BoundSheet
	/// </summary>
	internal class BoundSheetCollection
	{
		/// <summary>
		///		The collection, which contains all objects of BoundSheet
		/// </summary>
		public List<BoundSheet>	BoundSheets;

        public BoundSheetCollection()
        {
            BoundSheets = new List<BoundSheet>();
        }

		/// <summary>
		///		This method add new BoundSheet to the end of the BoundSheets collection
		/// </summary>
		/// <param name="NewBoundSheet">
		///		New item in the collection
		/// </param>
		public void		AddBoundSheet( BoundSheet NewBoundSheet )
		{
			// Appends without a duplicate check, so an index equals the position in which the
			// sheet was added.
			BoundSheets.Add( NewBoundSheet );
		}

		/// <summary>
		///		This property returns the element of the BoundSheets collection
		/// </summary>
		/// <param name="Index">
		///		Index of collection element
		///		</param>
		/// <exception cref="XLS.ExcelIndexException">
		///		Incorrect value of the parameter. 0 <= Index < array long
		///		</exception>
		/// <value>
		///		Return an object with the specified index
		///		</value>
		public BoundSheet			this[ int Index ]
		{
			get
			{
				// Rejects negative indexes and indexes of Count or more with ExcelIndexException.
				// The non-short-circuit | still evaluates both tests.
				if( Index >= BoundSheets.Count | Index < 0 ) throw new ExcelIndexException( "Incorrect BoundSheets index." );
				return BoundSheets[ Index ];
			}
		}
		/// <summary>
		///		This property returns Count of element in the array
		/// </summary>
		/// <value>
		///		Return Count of element
		///		</value>
		public int		Count
		{
			get
			{
				return BoundSheets.Count;
			}
		}

		/// <summary>
		///		This method write information about objects of this to file
		/// </summary>
		/// <param name="writer">
		///		Stream for work with file
		///		</param>
		public void		WriteTo( WorkbookWriter writer )
		{
			// Sheets are written in the order they were added.
			for( int i = 0 ; i < BoundSheets.Count ; i++ )
				BoundSheets[ i ].WriteTo( writer );
		}
	}
}
