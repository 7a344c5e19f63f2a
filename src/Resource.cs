using System;
using System.Resources;

namespace Docs.Excel
{
	/// <summary>
	/// The resources of the library, looked up by name; none is embedded yet.
	/// </summary>
	internal class Resource
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("Docs.Excel.Resource", typeof(Resource).Assembly);
				return resourceManager;
			}
		}
	}
}
