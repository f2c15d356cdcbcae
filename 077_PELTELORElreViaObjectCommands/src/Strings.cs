/*
 * Reads the object commands' texts from this assembly's resources; the resource manager is created
 * on first use, and a null Culture makes lookups use the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// The texts of the object commands, from the resource set "PELTELOR.ElreVia.ObjectCommands.Strings".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ObjectCommands.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// Null until set; set it to read the texts in a culture other than the thread's UI
		/// culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string ExportFileAlreadyExisting
		{
			get { return ResourceManager.GetString("ExportFileAlreadyExisting", Culture); }
		}
	}
}
