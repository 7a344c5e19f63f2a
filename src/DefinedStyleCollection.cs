/*
 * Keeps defined styles in the order they were added, returns them by zero-based position, and
 * writes them out in that same order by calling each style's WriteTo.
 */
using System.Collections.Generic;

namespace Docs.Excel
{
	/// <summary>
	/// The description of class DefinedStyleCollection
	/// </summary>
	internal class DefinedStyleCollection
	{
		#region Fields

		private List<DefinedStyle> Styles;

		#endregion Fields

		public DefinedStyleCollection()
		{
			Styles = new List<DefinedStyle>();
		}

		internal void AddStyle(DefinedStyle NewStyle )
		{
			Styles.Add( NewStyle );
		}

		internal DefinedStyle this[ int index ]
		{
			get
			{
				// An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
				return Styles[ index ];
			}
		}

		internal int Count
		{
			get
			{
				return Styles.Count;
			}
		}

		internal void WriteTo( WorkbookWriter writer )
		{
			for( int i = 0 ; i < Styles.Count ; i++ )
				Styles[ i ].WriteTo( writer );
		}
	}
}
