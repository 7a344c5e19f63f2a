namespace Docs.Excel
{
	/// <summary>
	/// Line style of a cell border; the values are the BIFF8 border style codes.
	/// </summary>
	public enum TypeOfBorderLine : byte
	{
		None = 0,
		Thin = 1,
		Medium = 2,
		Dashed = 3,
		Dotted = 4,
		Thick = 5,
		Double = 6,
		Hair = 7,
		MediumDashed = 8,
		DashDot = 9,
		MediumDashDot = 10,
		DashDotDot = 11,
		MediumDashDotDot = 12,
		SlantedDashDot = 13,
	}
}
