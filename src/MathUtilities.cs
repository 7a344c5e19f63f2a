using System;

namespace Docs.Excel
{
	/// <summary>
	/// This calss containa methods which are not exsist in .Net Framework.
	/// </summary>
	internal class MathUtilities
	{
		static int[] powers = new int[] {1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000};
		public static double round(double number, int decimal_places)
		{
			// The allowed range matches the ten entries of the powers table.
			if ( decimal_places < 0 || decimal_places > 9 )
			{
				throw new ArgumentException("Precision out of range [0,9]", "decimal_places");
			}
			int factor = powers[decimal_places];
			// Adding 0.5 and then flooring rounds halves upward: 2.5 becomes 3 and -2.5 becomes
			// -2.
			double tmp = Math.Floor( number * factor + 0.5 );
			return tmp / (double)factor;
		}
		/// <summary>
		/// A scaled value within 15 significant digits of a whole number is taken as that number:
		/// 0.29 * 100 gives 28.999999999999996 in binary, which stands for 29.
		/// </summary>
		public static double snapToWhole(double number)
		{
			double whole = Math.Round(number);
			return Math.Abs(number - whole) <= Math.Abs(number) * 1e-15 ? whole : number;
		}
		public static double rad2deg(double radians)
		{
			return radians / Math.PI * 180;
		}
		public static double deg2rad(double degrees)
		{
			return degrees * Math.PI / 180;
		}

	}
}
