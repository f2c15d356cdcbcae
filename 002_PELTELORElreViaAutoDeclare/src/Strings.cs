/*
 * Gives the auto declaration's texts by key from one shared, lazily built ResourceManager;
 * Culture, null by default, selects the language for each lookup.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// The texts of the auto declaration, from the resource set "PELTELOR.ElreVia.AutoDeclare.Strings".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// Built once on first read, then reused by every later lookup.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.AutoDeclare.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		internal static string CreateObject
		{
			get { return ResourceManager.GetString("CreateObject", Culture); }
		}
	}
}
