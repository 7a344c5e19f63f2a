/*
 * Holds one cell's border settings: line style and colour for the left, right, top, bottom and
 * diagonal sides, plus which diagonal is drawn. The settings are read from an XF record or copied
 * from another border. Getters return this cell's own values. Setters check whether the owning
 * cell is merged; if it is, they use GetMergedCell to list the merged block from the worksheet in
 * row-major order. They then write only to the cells on the matching edge, or to all cells for
 * diagonal settings. Equality compares styles and the R, G and B of each colour, ignoring alpha.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
namespace Docs.Excel
{
	/// <summary>ExcelCellBorder -- класс для описания свойств границ ячейки.
		/// </summary>
    public class ExcelCellBorder
    {
        /// <summary>
        /// The cell whose merge state routes the setters, and whose worksheet and merge bounds
        /// GetMergedCell reads.
        /// </summary>
        private BasicExcelCell ParentCell;
        private TypeOfBorderLine _LeftLineStyle;
        private TypeOfBorderLine _RightLineStyle;
        private TypeOfBorderLine _TopLineStyle;
        private TypeOfBorderLine _BottomLineStyle;
        private TypeOfBorderLine _DiagonalLineStyle;
        private Color _LeftLineColor;
        private Color _RightLineColor;
        private TypeOfDiagonal _Diagonal;
        private Color _TopLineColor;
        private Color _BottomLineColor;
        private Color _DiagonalLineColor;



        /// <summary>
        /// Style fields of the XF record are cast straight to the enums, so their numeric values
        /// have to line up with the enum members.
        /// </summary>
        internal ExcelCellBorder(XF Xf, BasicExcelCell ParentExcelCell)
        {
            ParentCell = ParentExcelCell;
            _LeftLineColor = Xf.LeftLineColor;
            _LeftLineStyle = (TypeOfBorderLine)Xf.LeftLineStyle;
            _RightLineColor = Xf.RightLineColor;
            _RightLineStyle = (TypeOfBorderLine)Xf.RightLineStyle;
            _TopLineColor = Xf.TopLineColor;
            _TopLineStyle = (TypeOfBorderLine)Xf.TopLineStyle;
            _BottomLineColor = Xf.BottomLineColor;
            _BottomLineStyle = (TypeOfBorderLine)Xf.BottomLineStyle;
            _Diagonal = (TypeOfDiagonal)Xf.Diagonal;
            _DiagonalLineColor = Xf.DiagonalLineColor;
            _DiagonalLineStyle = (TypeOfBorderLine)Xf.DiagonalLineStyle;
        }
        /// <summary>
        /// Copies every value from Prototype but binds to a new parent, so merge routing follows
        /// the new cell.
        /// </summary>
        internal ExcelCellBorder(ExcelCellBorder Prototype, BasicExcelCell ParentExcelCell)
        {
            ParentCell = ParentExcelCell;
            _BottomLineColor = Prototype._BottomLineColor;
            _BottomLineStyle = Prototype._BottomLineStyle;
            _LeftLineColor = Prototype._LeftLineColor;
            _LeftLineStyle = Prototype._LeftLineStyle;
            _RightLineColor = Prototype._RightLineColor;
            _RightLineStyle = Prototype._RightLineStyle;
            _TopLineColor = Prototype._TopLineColor;
            _TopLineStyle = Prototype._TopLineStyle;
            _Diagonal = Prototype._Diagonal;
            _DiagonalLineColor = Prototype._DiagonalLineColor;
            _DiagonalLineStyle = Prototype._DiagonalLineStyle;
        }
		/// <summary>LeftLineColor
		/// </summary>
        public Color LeftLineColor
        {
            get { return _LeftLineColor; }
            set
            {
                // On a merged cell, the value goes to the first cell of each row in the block
                // (index i * NumOfColumn), and this cell's own field changes only if it is one of
                // them. Writing the private field, not the property, keeps each target's own
                // setter from seeing a merged cell and redirecting again.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        outcell[i * NumOfColumn].Style.Borders._LeftLineColor = value;
                }
                else _LeftLineColor = value;
            }
        }
		/// <summary>LeftLineStyle
		/// </summary>
        public TypeOfBorderLine LeftLineStyle
        {
            get { return _LeftLineStyle; }
            set
            {
                // Same routing as LeftLineColor: first cell of each row only.
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        outcell[i * NumOfColumn].Style.Borders._LeftLineStyle = value;
                }
                else _LeftLineStyle = value;
            }
        }
		/// <summary>RightLineColor
		/// </summary>
        public Color RightLineColor
        {
            get { return _RightLineColor; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    // The last cell of each row is at i * NumOfColumn + NumOfColumn - 1; with 2
                    // rows and 3 columns these are entries 2 and 5.
                    for (int i = 0; i < NumOfRow; i++)
                        outcell[i * NumOfColumn + NumOfColumn - 1].Style.Borders._RightLineColor = value;
                }
                else _RightLineColor = value;
            }
        }
		/// <summary>RightLineStyle
		/// </summary>
        public TypeOfBorderLine RightLineStyle
        {
            get { return _RightLineStyle; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    // Same right-edge indices as RightLineColor.
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfRow; i++)
                        outcell[i * NumOfColumn + NumOfColumn - 1].Style.Borders._RightLineStyle = value;
                }
                else _RightLineStyle = value;
            }
        }
		/// <summary>TopLineColor
		/// </summary>
        public Color TopLineColor
        {
            get { return _TopLineColor; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    // The top row is the first NumOfColumn entries of the row-major list.
                    for (int i = 0; i < NumOfColumn; i++)
                        outcell[i].Style.Borders._TopLineColor = value;
                }
                else _TopLineColor = value;
            }
        }
		/// <summary>TopLineStyle
		/// </summary>
        public TypeOfBorderLine TopLineStyle
        {
            get { return _TopLineStyle; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    for (int i = 0; i < NumOfColumn; i++)
                        outcell[i].Style.Borders._TopLineStyle = value;
                }
                else _TopLineStyle = value;
            }
        }
        /// <summary>BottomLineColor
        /// </summary>
        public Color BottomLineColor
        {
            get { return _BottomLineColor; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    // The bottom row starts at (NumOfRow - 1) * NumOfColumn; 2 rows by 3 columns
                    // give entries 3 to 5.
                    int i = (NumOfRow - 1) * NumOfColumn;
                    int end = NumOfRow * NumOfColumn;
                    for (int k = i; k < end; k++)
                        outcell[k].Style.Borders._BottomLineColor = value;
                }
                else _BottomLineColor = value;
            }
        }
        /// <summary>BottomLineStyle
        /// </summary>
        public TypeOfBorderLine BottomLineStyle
        {
            get { return _BottomLineStyle; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    // Same bottom-row range as BottomLineColor.
                    int i = (NumOfRow - 1) * NumOfColumn;
                    int end = NumOfRow * NumOfColumn;
                    for (int k = i; k < end; k++)
                        outcell[k].Style.Borders._BottomLineStyle = value;
                }
                else _BottomLineStyle = value;
            }
        }
        /// <summary>Diagonal
        /// </summary>
        public TypeOfDiagonal Diagonal
        {
            get { return _Diagonal; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    // Diagonal settings go to every cell of the block, not to one edge.
                    foreach (BasicExcelCell cell in outcell)
                        cell.Style.Borders._Diagonal = value;
                }
                else _Diagonal = value;
            }
        }
        /// <summary>DiagonalLineStyle
        /// </summary>
        public TypeOfBorderLine DiagonalLineStyle
        {
            get { return _DiagonalLineStyle; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    foreach (BasicExcelCell cell in outcell)
                        cell.Style.Borders._DiagonalLineStyle = value;
                }
                else _DiagonalLineStyle = value;
            }
        }
        /// <summary>DiagonalLineColor
        /// </summary>
        public Color DiagonalLineColor
        {
            get { return _DiagonalLineColor; }
            set
            {
                if (ParentCell.IsMerged)
                {
                    int NumOfRow, NumOfColumn;
                    List<BasicExcelCell> outcell = GetMergedCell(out NumOfRow, out NumOfColumn);
                    foreach (BasicExcelCell cell in outcell)
                        cell.Style.Borders._DiagonalLineColor = value;
                }
                else _DiagonalLineColor = value;
            }
        }


        /// <summary>
        /// Lists the merged block row by row from the worksheet's Rows, and the list is rebuilt on
        /// each call. Example: rows 2 to 3 and columns 1 to 3 give NumOfRow 2, NumOfColumn 3 and
        /// six cells ordered (2,1), (2,2), (2,3), (3,1), (3,2), (3,3).
        /// </summary>
        private List<BasicExcelCell> GetMergedCell(out int NumOfRow, out int NumOfColumn)
        {
            List<BasicExcelCell> outCell = new List<BasicExcelCell>();
            int FirstRow = ParentCell.MergedCells.FirstRow;
            int FirstCol = ParentCell.MergedCells.FirstColumn;
            int LastRow = ParentCell.MergedCells.LastRow;
            int LastCol = ParentCell.MergedCells.LastColumn;
            // Both bounds are inclusive, hence the + 1; a single-cell range gives 1 by 1.
            NumOfRow = LastRow - FirstRow + 1;
            NumOfColumn = LastCol - FirstCol + 1;
            for (int r = FirstRow; r <= LastRow; r++)
            {
                for (int c = FirstCol; c <= LastCol; c++)
                    outCell.Add(ParentCell.ParentWsheet.Rows[r][c]);
            }
            return outCell;
        }
        #region Operators
        public static bool operator ==(ExcelCellBorder lhs, ExcelCellBorder rhs)
        {
            // Compares R, G and B of each colour separately, so colours that differ only in alpha
            // or name are equal here. The parent cell is not compared, so borders of different
            // cells can be equal.
            if (lhs._LeftLineColor.R != rhs._LeftLineColor.R) return false;
            else if (lhs._LeftLineColor.G != rhs._LeftLineColor.G) return false;
            else if (lhs._LeftLineColor.B != rhs._LeftLineColor.B) return false;
            else if (lhs._LeftLineStyle != rhs._LeftLineStyle) return false;
            else if (lhs._RightLineColor.R != rhs._RightLineColor.R) return false;
            else if (lhs._RightLineColor.G != rhs._RightLineColor.G) return false;
            else if (lhs._RightLineColor.B != rhs._RightLineColor.B) return false;
            else if (lhs._RightLineStyle != rhs._RightLineStyle) return false;
            else if (lhs._TopLineColor.R != rhs._TopLineColor.R) return false;
            else if (lhs._TopLineColor.G != rhs._TopLineColor.G) return false;
            else if (lhs._TopLineColor.B != rhs._TopLineColor.B) return false;
            else if (lhs._TopLineStyle != rhs._TopLineStyle) return false;
            else if (lhs._BottomLineColor.R != rhs._BottomLineColor.R) return false;
            else if (lhs._BottomLineColor.G != rhs._BottomLineColor.G) return false;
            else if (lhs._BottomLineColor.B != rhs._BottomLineColor.B) return false;
            else if (lhs._BottomLineStyle != rhs._BottomLineStyle) return false;
            else if (lhs._Diagonal != rhs._Diagonal) return false;
            else if (lhs._DiagonalLineColor.R != rhs._DiagonalLineColor.R) return false;
            else if (lhs._DiagonalLineColor.G != rhs._DiagonalLineColor.G) return false;
            else if (lhs._DiagonalLineColor.B != rhs._DiagonalLineColor.B) return false;
            else if (lhs._DiagonalLineStyle != rhs._DiagonalLineStyle) return false;
            else return true;
        }
        public static bool operator !=(ExcelCellBorder lhs, ExcelCellBorder rhs)
        {
            if (lhs == rhs) return false; else return true;
        }

         override public bool Equals(object obj)
        {
            ExcelCellBorder X;
            // A non-null object of another type throws InvalidCastException here, which is caught
            // and returns false. Null casts through, so it is answered first.
            if (obj == null) return false;
            try { X = (ExcelCellBorder)obj; }
            catch (Exception) { return false; }
            return this == X;
        }
         override public int GetHashCode()
        {
            // Built only from what == compares (line styles, and R, G, B of colours), so equal
            // borders hash alike.
            return (int)_LeftLineStyle ^ ((int)_RightLineStyle << 4) ^ ((int)_TopLineStyle << 8) ^ ((int)_BottomLineStyle << 12) ^ ((int)_DiagonalLineStyle << 16) ^ ((int)_Diagonal << 20) ^ (_LeftLineColor.ToArgb() & 0xFFFFFF);
        }
        #endregion

    }
}
