namespace Docs.Excel
{
	/// <summary>
	/// Horizontal alignment of a cell; the values are the BIFF8 codes that XF uses.
	/// </summary>
	public enum TypeOfHAlignment : byte
	{
		General = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		Fill = 4,
		Justify = 5,
		CenterAcrossSelection = 6,
		Distributed = 7,
	}
}
