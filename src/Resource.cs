using System;
using System.Resources;

namespace Docs.Excel
{
	/// <summary>
	/// Gives the classes that read embedded data, such as Pls, the library's resources by name.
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
