using System;
using System.Xml;
using System.Drawing;

namespace Docs.Excel
{
	internal class XmlColor
	{
		internal static Color GetColor(XmlNode ColorNode)
		{
			throw new NotImplementedException();
		}
	}
}
