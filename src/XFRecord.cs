/*
 * Packs one XF cell format into the fixed bit fields of a binary XF record. WriteTo then writes
 * those fields after a record header. All packing happens once in the constructor, so later
 * changes to the source XF are not reflected. Colours are stored as ColorPalette ids, squeezed
 * into 7-bit slots. Each input value is assumed to fit its slot; a wider value spills into the
 * neighbouring bits.
 */
using System;

namespace Docs.Excel
{
    internal class XFRecord
    {

        internal UInt16 FontIndex;
        internal UInt16 FormatIndex;
        internal UInt16 TypeAndProtection;
        internal UInt16 Alignment;
        internal UInt16 IndentAndUsedAttributes;
        internal UInt16 BorderLineStyles;
        internal UInt16 DiagonalAndSideBorderColors;
        internal UInt32 BorderColorsAndFill;
        internal UInt16 PatternColors;

        /// <summary>
        /// Palette ids for the two pattern colours. The constructor decides which colour goes in
        /// which slot, and PatternColors places Color1 above Color2.
        /// </summary>
        private UInt16 Color1;
        private UInt16 Color2;

        private Byte FillPattern;

        /// <summary>
        /// Scratch variables reused for each border colour id as it is packed.
        /// </summary>
        private UInt16 LeftRightColorIndex;
        private Int32 TopBottomDiagonalColorIndex;

        public XFRecord(XF Xf)
        {
            // With no pattern, a background unlike GetColor(WindowBackground) and a foreground
            // equal to GetColor(Automatic), the fill becomes Solid and the two colours swap slots.
            if ((Xf.PatternFill == (byte)TypeOfFillPattern.None) & (Xf.BackGroundColor != ColorPalette.GetColor(ExcelColor.WindowBackground)) & (Xf.PatternForeColor == ColorPalette.GetColor(ExcelColor.Automatic)))
            {
                FillPattern = (byte)TypeOfFillPattern.Solid;
                Color1 = (UInt16)ColorPalette.GetIdColor(Xf.PatternForeColor);
                Color2 = (UInt16)ColorPalette.GetIdColor(Xf.BackGroundColor);
            }
            else
            {
                FillPattern = Xf.PatternFill;
                Color1 = (UInt16)ColorPalette.GetIdColor(Xf.BackGroundColor);
                Color2 = (UInt16)ColorPalette.GetIdColor(Xf.PatternForeColor);
            }
            FontIndex = (UInt16)Xf.IndFont;
            FormatIndex = (UInt16)Xf.IndFormat;
            // Resulting layout: Locked in bit 0, Hidden in bit 1, CellStyle in bit 2, bit 3 zero,
            // and Parent from bit 4. With Hidden 1 and Locked 1 and the rest 0, the value is
            // 0x0003.
            TypeAndProtection = Xf.Parent; TypeAndProtection <<= 2;
            TypeAndProtection |= Xf.CellStyle; TypeAndProtection <<= 1;
            TypeAndProtection |= Xf.Hidden; TypeAndProtection <<= 1;
            TypeAndProtection |= Xf.Locked;
            Alignment = 0;
            // Resulting layout: HAlignment in bits 0-2, Wrapped in bit 3, VAlignment in bits 4-6,
            // and Rotation from bit 8. VAlignment 2, Wrapped 1 and HAlignment 1 give 0x0029.
            Alignment |= Xf.Rotation; Alignment <<= 4;
            Alignment |= Xf.VAlignment; Alignment <<= 1;
            Alignment |= Xf.Wrapped; Alignment <<= 3;
            Alignment |= Xf.HAlignment;
            // The 0x0100 flag is shifted 5 more bits below, ending at 0x2000.
            if ((Xf.TopLineStyle != 0) || (Xf.RightLineStyle != 0) || (Xf.BottomLineStyle != 0) || (Xf.LeftLineStyle != 0) || (Xf.Diagonal != 0))
                IndentAndUsedAttributes = 0x0100;
            else IndentAndUsedAttributes = 0;
            IndentAndUsedAttributes |= Xf.MergeCell; IndentAndUsedAttributes <<= 1;
            IndentAndUsedAttributes |= Xf.ShrinkToFit; IndentAndUsedAttributes <<= 4;
            // Final layout: Indent bits 0-3, ShrinkToFit bit 4, MergeCell bit 5.
            IndentAndUsedAttributes |= Xf.Indent;

            BorderLineStyles = 0;

            // Resulting layout: left style in bits 0-3, right in 4-7, top in 8-11, bottom in
            // 12-15.
            BorderLineStyles = Xf.BottomLineStyle; BorderLineStyles <<= 4;
            BorderLineStyles |= Xf.TopLineStyle; BorderLineStyles <<= 4;
            BorderLineStyles |= Xf.RightLineStyle; BorderLineStyles <<= 4;
            BorderLineStyles |= Xf.LeftLineStyle;

            DiagonalAndSideBorderColors = 0;

            // Resulting layout: left colour in bits 0-6, right colour in bits 7-13, and the
            // Diagonal flags from bit 14.
            DiagonalAndSideBorderColors = Xf.Diagonal; DiagonalAndSideBorderColors <<= 7;

            LeftRightColorIndex = (UInt16)ColorPalette.GetIdColor(Xf.RightLineColor);

            DiagonalAndSideBorderColors |= LeftRightColorIndex; DiagonalAndSideBorderColors <<= 7;

            LeftRightColorIndex = (UInt16)ColorPalette.GetIdColor(Xf.LeftLineColor);

            DiagonalAndSideBorderColors |= LeftRightColorIndex;

            BorderColorsAndFill = 0;

            // After the later shifts of 5, 7, 7 and 7, FillPattern sits from bit 26 of the 32-bit
            // value.
            BorderColorsAndFill = FillPattern; BorderColorsAndFill <<= 5;
            // Below FillPattern, the layout is top colour in bits 0-6, bottom colour in bits 7-13,
            // diagonal colour in bits 14-20, and diagonal line style in bits 21-25.
            BorderColorsAndFill |= Xf.DiagonalLineStyle; BorderColorsAndFill <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.DiagonalLineColor);

            BorderColorsAndFill |= (UInt32)TopBottomDiagonalColorIndex;
            BorderColorsAndFill <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.BottomLineColor);

            BorderColorsAndFill |= (UInt32)TopBottomDiagonalColorIndex;
            BorderColorsAndFill <<= 7;

            TopBottomDiagonalColorIndex = ColorPalette.GetIdColor(Xf.TopLineColor);

            BorderColorsAndFill |= (UInt32)TopBottomDiagonalColorIndex;

            PatternColors = 0;
            // Color2 lands in bits 0-6 and Color1 in bits 7-13.
            PatternColors |= Color1; PatternColors <<= 7;
            PatternColors |= Color2;
        }

        public void WriteTo(WorkbookWriter writer)
        {
            // The header goes through NotCryptedWrite and the fields through Write. The length 20
            // matches what follows: eight UInt16 fields and one UInt32.
            writer.NotCryptedWrite((Int16)0x00E0);
            writer.NotCryptedWrite((Int16)20);
            writer.Write(FontIndex);
            writer.Write(FormatIndex);
            writer.Write(TypeAndProtection);
            writer.Write(Alignment);
            writer.Write(IndentAndUsedAttributes);
            writer.Write(BorderLineStyles);
            writer.Write(DiagonalAndSideBorderColors);
            writer.Write(BorderColorsAndFill);
            writer.Write(PatternColors);
        }

    }
}
