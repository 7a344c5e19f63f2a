using System;

namespace Docs.Excel
{
    internal class XFRecord
    {

        internal UInt16 Prop0;
        internal UInt16 Prop1;
        internal UInt16 Prop2;
        internal UInt16 Prop3;
        internal UInt16 Prop4;
        internal UInt16 Prop5;
        internal UInt16 Prop6;
        internal UInt32 Prop7;
        internal UInt16 Prop8;

        private UInt16 Color1;
        private UInt16 Color2;

        private Byte FillPattern;

        private UInt16 LeftRightColorIndex;
        private Int32 TopBottomDiagonalColorIndex;

        /// <summary>
        /// Packs a format into fixed-width bit fields. Each shift after an OR makes room for the
        /// next field, so the order and shift widths set the layout. A value wider than its field
        /// spills into its neighbour.
        /// </summary>
        public XFRecord(XF Xf)
        {
            // With no pattern, a background unlike GetColor(WindowBackground) and a foreground
            // equal to GetColor(Automatic), the fill becomes 1 and the two colours swap slots.
            if ((Xf.PatternFill == 0) & (Xf.BackGroundColor != ColorPalette.GetColor(ExcelColor.WindowBackground)) & (Xf.PatternForeColor == ColorPalette.GetColor(ExcelColor.Automatic)))
            {
                FillPattern = 1;
                Color1 = (UInt16)ColorPalette.GetIdColor(Xf.PatternForeColor);
                Color2 = (UInt16)ColorPalette.GetIdColor(Xf.BackGroundColor);
            }
            else
            {
                FillPattern = Xf.PatternFill;
                Color1 = (UInt16)ColorPalette.GetIdColor(Xf.BackGroundColor);
                Color2 = (UInt16)ColorPalette.GetIdColor(Xf.PatternForeColor);
            }
            Prop0 = (UInt16)Xf.IndFont;
            Prop1 = (UInt16)Xf.IndFormat;
            // Final layout: Locked bit 0, Hidden bit 1, CellStyle bits 2-3, Parent from bit 4. For
            // example, Parent 1 and Locked 1 give 0x11.
            Prop2 = Xf.Parent; Prop2 <<= 2;
            Prop2 |= Xf.CellStyle; Prop2 <<= 1;
            Prop2 |= Xf.Hidden; Prop2 <<= 1;
            Prop2 |= Xf.Locked;
            Prop3 = 0;
            Prop3 |= Xf.Rotation; Prop3 <<= 4;
            Prop3 |= Xf.VAlignment; Prop3 <<= 1;
            Prop3 |= Xf.Wrapped; Prop3 <<= 3;
            Prop3 |= Xf.HAlignment;
            // The 0x0100 flag is shifted 5 more bits below, ending at 0x2000.
            if ((Xf.TopLineStyle != 0) || (Xf.RightLineStyle != 0) || (Xf.BottomLineStyle != 0) || (Xf.LeftLineStyle != 0) || (Xf.Diagonal != 0))
                Prop4 = 0x0100;
            else Prop4 = 0;
            Prop4 |= Xf.MergeCell; Prop4 <<= 1;
            Prop4 |= Xf.ShrinkToFit; Prop4 <<= 4;
            // Final layout: Indent bits 0-3, ShrinkToFit bit 4, MergeCell bit 5.
            Prop4 |= Xf.Indent;

            Prop5 = 0;

            Prop5 = Xf.BottomLineStyle; Prop5 <<= 4;
            Prop5 |= Xf.TopLineStyle; Prop5 <<= 4;
            Prop5 |= Xf.RightLineStyle; Prop5 <<= 4;
            Prop5 |= Xf.LeftLineStyle;

            Prop6 = 0;

            Prop6 = Xf.Diagonal; Prop6 <<= 7;

            LeftRightColorIndex = (UInt16)ColorPalette.GetIdColor(Xf.RightLineColor);

            Prop6 |= LeftRightColorIndex; Prop6 <<= 7;

            LeftRightColorIndex = (UInt16)ColorPalette.GetIdColor(Xf.LeftLineColor);

            Prop6 |= LeftRightColorIndex;

            Prop7 = 0;

            // After the later shifts of 5, 7, 7 and 7, FillPattern sits from bit 26 of the 32-bit
            // value.
            Prop7 = FillPattern; Prop7 <<= 5;
            Prop7 |= Xf.DiagonalLineStyle; Prop7 <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.DiagonalLineColor);

            Prop7 |= (UInt32)TopBottomDiagonalColorIndex;
            Prop7 <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.BottomLineColor);

            Prop7 |= (UInt32)TopBottomDiagonalColorIndex;
            Prop7 <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.TopLineColor);

            Prop7 |= (UInt32)TopBottomDiagonalColorIndex;

            Prop8 = 0;
            Prop8 |= Color1; Prop8 <<= 7;
            Prop8 |= Color2;
        }

        /// <summary>
        /// The header is written with NotCryptedWrite and the body with Write. The length 20 must
        /// match the body: seven UInt16 (14) plus one UInt32 (4) plus one UInt16 (2).
        /// </summary>
        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((Int16)0x00E0);
            writer.NotCryptedWrite((Int16)20);
            writer.Write(Prop0);
            writer.Write(Prop1);
            writer.Write(Prop2);
            writer.Write(Prop3);
            writer.Write(Prop4);
            writer.Write(Prop5);
            writer.Write(Prop6);
            writer.Write(Prop7);
            writer.Write(Prop8);
        }

    }
}
