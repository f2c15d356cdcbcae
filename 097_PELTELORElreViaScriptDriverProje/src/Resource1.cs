/*
 * Reads the script driver's localized texts by key from its embedded resource set. The
 * ResourceManager is made on first use and then kept. Each text property asks it for one key in
 * Culture.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	/// <summary>
	/// The texts of the script driver, from the resource set "PELTELOR.ElreVia.ScriptDriverProjects.Resource1".
	/// </summary>
	internal class Resource1
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ScriptDriverProjects.Resource1", typeof(Resource1).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null unless set, and with null GetString looks up the current UI culture. Set it to read
		/// every text in another culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string NoTaskConfigObjectFactoryFoundInTheCurrentInstallation
		{
			// GetString returns null when the key is in neither the culture's resources nor the
			// fallbacks.
			get { return ResourceManager.GetString("NoTaskConfigObjectFactoryFoundInTheCurrentInstallation", Culture); }
		}

		internal static string ParentObjectDoesNotAcceptTaskConfigObject
		{
			get { return ResourceManager.GetString("ParentObjectDoesNotAcceptTaskConfigObject", Culture); }
		}

		internal static string ProjectDiffServiceNotPresent
		{
			get { return ResourceManager.GetString("ProjectDiffServiceNotPresent", Culture); }
		}
	}
}
