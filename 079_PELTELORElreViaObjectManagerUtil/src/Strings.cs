using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// The texts of this plug-in, from the resource set "PELTELOR.ElreVia.ObjectManagerUtilities.Strings".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.ObjectManagerUtilities.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>The suffix of the name proposed for an extended profile.</summary>
		internal static string ExtendedProfileSuffix
		{
			get { return ResourceManager.GetString("ExtendedProfileSuffix", Culture); }
		}

		/// <summary>Tells that saving in the profile loses data; {0} is the profile.</summary>
		internal static string DataLossInfoText
		{
			get { return ResourceManager.GetString("DataLossInfoText", Culture); }
		}

		internal static string ColumnUse
		{
			get { return ResourceManager.GetString("ColumnUse", Culture); }
		}

		internal static string ColumnPackage
		{
			get { return ResourceManager.GetString("ColumnPackage", Culture); }
		}

		internal static string ColumnVersion
		{
			get { return ResourceManager.GetString("ColumnVersion", Culture); }
		}
	}
}
