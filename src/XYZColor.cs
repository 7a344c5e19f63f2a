/*
 * Converts a System.Drawing colour to CIE XYZ. Each 0–255 channel is scaled to 0–1, linearised
 * with the sRGB curve, scaled to 0–100 and multiplied by the sRGB-to-XYZ matrix. White
 * (255,255,255) gives about X 95.05, Y 100, Z 108.88, and black gives all zeros.
 */
using System;
using System.Drawing;

namespace Docs.Excel
{
    internal struct XYZColor
    {
        public double X;
        public double Y;
        public double Z;
        public XYZColor(Color color)
        {
            double RRGB = (double)color.R / 255;
            double GRGB = (double)color.G / 255;
            double BRGB = (double)color.B / 255;
            double r;
            // Channels at or below 0.04045 use the linear segment, so 10/255 ≈ 0.0392 becomes
            // about 0.00304.
            if (RRGB > 0.04045)
                r = Math.Pow((RRGB + 0.055) / (1 + 0.055), 2.4);
            else
                r = RRGB / 12.92;

            double g;
            if (GRGB > 0.04045)
                g = Math.Pow((GRGB + 0.055) / (1 + 0.055), 2.4);
            else
                g = GRGB / 12.92;

            double b;
            if (BRGB > 0.04045)
                b = Math.Pow((BRGB + 0.055) / (1 + 0.055), 2.4);
            else
                b = BRGB / 12.92;

            r = r * 100;
            g = g * 100;
            b = b * 100;

            X = 0.4124564 * r + 0.3575761 * g + 0.1804375 * b;
            Y = 0.2126729 * r + 0.7151522 * g + 0.0721750 * b;
            Z = 0.0193339 * r + 0.1191920 * g + 0.9503041 * b;
        }
    }
}
