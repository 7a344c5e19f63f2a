using System;
using Docs.Excel.Converting.Rendering;

namespace Docs.Excel.Converting
{
	/// <summary>
	/// One worksheet converted to HTML.
	/// </summary>
	public class Worksheet
	{
		internal Worksheet(ExcelWorksheet worksheet)
		{
			throw new NotImplementedException();
		}
	}
}

namespace Docs.Excel.Converting.Rendering
{
}
