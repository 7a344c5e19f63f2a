namespace Docs.Excel
{
	/// <summary>
	/// Fill of a cell: the BIFF8 pattern codes, then the gradient fills that only XLSX can hold
	/// (the codes XmlFill writes as gradientFill tags).
	/// </summary>
	public enum TypeOfFillPattern : byte
	{
		None = 0,
		Solid = 1,
		MediumGray = 2,
		DarkGray = 3,
		LightGray = 4,
		DarkHorizontal = 5,
		DarkVertical = 6,
		DarkDown = 7,
		DarkUp = 8,
		DarkGrid = 9,
		DarkTrellis = 10,
		LightHorizontal = 11,
		LightVertical = 12,
		LightDown = 13,
		LightUp = 14,
		LightGrid = 15,
		LightTrellis = 16,
		Gray125 = 17,
		Gray0625 = 18,
		GradientHorizontal = 19,
		GradientHorizontalRevers = 20,
		GradientHorizontalCenter = 21,
		GradientVertical = 22,
		GradientVerticalRevers = 23,
		GradientVarticalCenter = 24,
		GradientDiagonalUp = 25,
		GradientDiagonalUpRevers = 26,
		GradientDiagonalUpCenter = 27,
		GradientDiagonalDown = 28,
		GradientDiagonalDownRevers = 29,
		GradientDiagonalDownCenter = 30,
		GradientFromCornerTopLeft = 31,
		GradientFromCornerTopRight = 32,
		GradientFromCornerBottomLeft = 33,
		GradientFromCornerBottomRigth = 34,
		GradientFromCenter = 35,
	}
}
