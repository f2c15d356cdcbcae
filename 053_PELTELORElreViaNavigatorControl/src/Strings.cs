/*
 * Gives the plug-in's texts by key through one resource manager created on first use, in the
 * culture set in Culture or, when that is null, the current UI culture.
 */
namespace PELTELOR.ElreVia.NavigatorControl
{
	using System;

	/// <summary>
	/// Strongly typed access to the strings of this plug-in (Strings.resx).
	/// </summary>
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal Strings()
		{
		}

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the embedded Strings.resx, or every lookup below
				// throws.
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.NavigatorControl.Strings", typeof(Strings).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		/// <summary>
		/// Looked up on each read, so a new Culture applies at once; a missing key yields null.
		/// </summary>
		internal static string DocumentationNotYetAvailable
		{
			get { return ResourceManager.GetString("DocumentationNotYetAvailable", Culture); }
		}

		internal static string SortByType
		{
			get { return ResourceManager.GetString("SortByType", Culture); }
		}

		internal static string SortAscending
		{
			get { return ResourceManager.GetString("SortAscending", Culture); }
		}
	}
}
