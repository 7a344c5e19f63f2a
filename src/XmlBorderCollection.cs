using System;
using System.Xml;

namespace Docs.Excel
{
	internal class XmlBorderCollection
	{
		public XmlBorderCollection()
		{
		}

		public XmlBorderCollection(XmlNode Borders)
		{
			throw new NotImplementedException();
		}

		public XmlBorderCollection(XFCollection XfList)
		{
			throw new NotImplementedException();
		}

		public int Count
		{
			get { throw new NotImplementedException(); }
		}

		public XmlBorder this[int Index]
		{
			get { throw new NotImplementedException(); }
		}
	}
}
