using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.OnlineCommands
{
	/// <summary>
	/// The texts of the online commands, from the resource set "PELTELOR.ElreVia.OnlineCommands.Strings".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.OnlineCommands.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }
	}
}
