using System;
namespace Docs.Excel{
	/// <summary>
	/// Summary description for CIELabColor.
	/// </summary>
	internal class CIELabColor
	{
		public double CIE_L;
		public double CIE_a;
		public double CIE_b;

		/// <summary>
		/// CIELabColor constructor.
		/// </summary>
		/// <param name="xyz"></param>
		public CIELabColor(XYZColor xyz)
		{
			// fourTwentyNinths is 4/29 (16/116). The divisors below are the D65 reference white, so XYZ
			// is expected on a 0-100 scale.
			double fourTwentyNinths = .1379310344827586;
			double oneThird = .3333333333333333;
			double x = xyz.X / 95.047;
			double y = xyz.Y / 100;
			double z = xyz.Z  / 108.8830;
			//x>t 
			if(x>.008856)
				x = Math.Pow(x, oneThird);
			else
				x = (7.787 * x) + fourTwentyNinths;

			
			//y>t , t=.008856

			if(y>.008856)
				y = Math.Pow(y, oneThird);
			else
				y = (7.787 * y) + fourTwentyNinths;

			
			//z>t , t=.008856
			if(z>.008856)
				z = Math.Pow(z, oneThird);
			else
				z = (7.787 * z) + fourTwentyNinths;

			// L depends only on y. For example, y = 100 gives L = 100.
			double l = (116 * y) - 16;
			double a = 500 * (x - y);
			double b = 200 * (y - z);

			CIE_L = MathUtilities.round(l,3);
			CIE_a = MathUtilities.round(a,3);
			CIE_b = MathUtilities.round(b,3);
		}
	}
}
