using System;

namespace Docs.Excel
{
	/// <summary>
	/// Values of ExcelPicture.ImageType: a simple image is 0, a diagram 1, and 3 while undefined.
	/// </summary>
	internal static class ImageTypeEnum
	{
		internal const Int32 None = 3;
		internal const Int32 Image = 0;
		internal const Int32 Chart = 1;
	}
}
