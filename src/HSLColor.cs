/*
 * Converts a System.Drawing.Color to hue, saturation and a luminosity scaled to 0–255, lets the
 * luminosity be changed within that range, and turns the result back into an RGB Color through the
 * explicit operator.
 */
using System;
using System.Drawing;

namespace Docs.Excel
{
	/// <summary>
	/// A colour as hue (0 to 360), saturation (0 to 1) and luminosity (0 to 255).
	/// </summary>
	internal class HSLColor
	{
		private double hue;
		private double saturation;
		private double luminosity;

		public HSLColor(Color color)
		{
			hue = color.GetHue();
			saturation = color.GetSaturation();
			luminosity = color.GetBrightness() * 255;
		}

		public double Luminosity
		{
			get { return luminosity; }
			set { luminosity = Math.Min(255, Math.Max(0, value)); }
		}

		public static explicit operator Color(HSLColor hsl)
		{
			double l = hsl.luminosity / 255;
			// q and p are the upper and lower channel levels; with saturation 0 both equal l, so
			// every channel becomes l * 255 and the colour is gray.
			double q = l < 0.5 ? l * (1 + hsl.saturation) : l + hsl.saturation - l * hsl.saturation;
			double p = 2 * l - q;
			double h = hsl.hue / 360;
			return Color.FromArgb(ToByte(p, q, h + 1d / 3), ToByte(p, q, h), ToByte(p, q, h - 1d / 3));
		}

		private static int ToByte(double p, double q, double t)
		{
			// h lies in [0, 1), so h + 1/3 and h - 1/3 are off by less than one and a single wrap
			// brings t back into range.
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			double value;
			if (t < 1d / 6) value = p + (q - p) * 6 * t;
			else if (t < 0.5) value = q;
			else if (t < 2d / 3) value = p + (q - p) * (2d / 3 - t) * 6;
			else value = p;
			return (int)Math.Round(value * 255);
		}
	}
}
