using System;
using System.Collections.Generic;

namespace Docs.Excel
{
	internal struct RichTextFormat
	{		
		// collection of indexes to the char
		public List<Int32> CharIndexes;
		// collection of indexes to the fonts
		public List<Int32> FontIndexes;
		// number of rich text items ( pair consists of char index and the font index )
		public Int32 Count;
		// constructor for GenericBiff
		public RichTextFormat(Int32 NumberOfItems)
		{
			// The lists start empty with only capacity reserved. Count records how many pairs are
			// expected to be added later.
			this.CharIndexes = new List<Int32>(NumberOfItems);
			this.FontIndexes = new List<Int32>(NumberOfItems);
			this.Count = NumberOfItems;
		}
		// Constructor for using user rich text in Biff file
		public RichTextFormat(RichTextString UserRichString)
		{
			this.CharIndexes = new List<Int32>();
			this.FontIndexes = new List<Int32>();
			// number of chars
			Int32 length = UserRichString.ToString().Length;
			Int32 MemCharIndex = 0;

			// Each run is stored as its starting char offset plus its font, so runs "ab" and "cde"
			// give offsets 0 and 2. At least one run is required.
			this.CharIndexes.Add(0); //SubString starts from
			this.FontIndexes.Add( UserRichString.RichString[0].IndFont );

			for ( int j=0; j<UserRichString.Count-1; j++)
			{
				MemCharIndex += UserRichString.RichString[j]._Text.Length;
				
				this.CharIndexes.Add(MemCharIndex);
				this.FontIndexes.Add( UserRichString.RichString[j+1].IndFont );
			}

			this.Count = UserRichString.Count;
		}
	}
}
