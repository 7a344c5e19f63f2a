using System;

namespace Docs.Excel
{
	/// <summary>
	/// Summary description for DBCell.
	/// </summary>
	internal class DBCellCollection
	{
		#region Fields
		/// <summary>
		/// Entries are added only through AddDBCell, so the cast in the indexer holds.
		/// </summary>
		private System.Collections.ArrayList	DBCells;
		#endregion

		public DBCellCollection()
		{
			DBCells = new System.Collections.ArrayList();
		}

		public void			AddDBCell( DBCell NewDBCell )
		{
			DBCells.Add( NewDBCell );
		}

		public DBCell		this[ int Index ]
		{
			get
			{
				return (DBCell) DBCells[ Index ];
			}

		}

		public int			Count
		{
			get
			{
				return DBCells.Count;
			}
		}

		/// <summary>
		///		This method clear all information in the collection
		/// </summary>
		public void		Clear()
		{
			DBCells.Clear();
		}
	}
}
