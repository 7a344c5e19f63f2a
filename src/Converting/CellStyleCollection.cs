using System.Collections.Generic;

namespace Docs.Excel.Converting
{
    /// <summary>
    /// Colections of styles of cells.
    /// </summary>
    class CellStyleCollection
    {
        /// <summary>
        /// Positions handed out by Add are one-based, while the indexer is zero-based. Position 3
        /// is read as this[2].
        /// </summary>
        private List<CellStyle> cellStyleList;

        /// <summary>
        /// Initializes an instance of CellStyleCollection.
        /// </summary>
        internal CellStyleCollection()
        {
            cellStyleList = new List<CellStyle>();
        }

        /// <summary>
        /// Gets the CellStyle at the specified index.
        /// </summary>
        internal CellStyle this[int index]
        {
            get
            {
                return cellStyleList[index];
            }
            set
            {
                cellStyleList[index] = value;
            }
        }

        /// <summary>
        /// Add a style of cell to collection.
        /// </summary>
        /// <param name="cellStyle">A style of cells.</param>
        /// <returns>The one-based position of cellStyle in the collection.</returns>
        internal int Add(CellStyle cellStyle)
        {
            // Contains uses the overridden CellStyle.Equals, so a style equal in value to a stored
            // one is not added twice.
            if (!cellStyleList.Contains(cellStyle))
            {
                cellStyleList.Add(cellStyle);
                // After the add, Count is the one-based position of the new item. The first style
                // gets 1.
                return cellStyleList.Count;
            }
            else
            {
                for (int i = 0; i < cellStyleList.Count; i++)
                {
                    if (cellStyleList[i].Equals(cellStyle))
                        return i + 1;
                }

                // Reached only if no stored style is equal to cellStyle.
                return -1;
            }
        }

        /// <summary>
        /// Gets the number of elements contained in CellStyleCollection.
        /// </summary>
        internal int Count
        {
            get
            {
                return cellStyleList.Count;
            }
        }
    }
}
