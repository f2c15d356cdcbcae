/*
 * Every text property reads its string by a key equal to its own name, through one ResourceManager
 * that is created on the first read with the class's full name as base name, so the resources must
 * be embedded in this assembly under that name. Only the manager is kept; each read looks the
 * string up again, so a new Culture shows at the next read.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// The texts of the variable lists, from the Strings resources of this assembly.
	/// </summary>
	internal class Strings
	{
		/// <summary>
		/// Null until the first read of ResourceManager, then reused for every later lookup.
		/// </summary>
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager(typeof(Strings).FullName, typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// A null Culture makes GetString use the current UI culture of the calling thread.
		/// </summary>
		private static string Get(string stName)
		{
			return ResourceManager.GetString(stName, Culture);
		}

		internal static string AmbiguousPersistantVarsList { get { return Get("AmbiguousPersistantVarsList"); } }
		internal static string ErrNegativeValue { get { return Get("ErrNegativeValue"); } }
		internal static string ErrNoValidInteger { get { return Get("ErrNoValidInteger"); } }
		internal static string ErrNotAligned { get { return Get("ErrNotAligned"); } }
		internal static string ErrOffsetOutsideStaticArea { get { return Get("ErrOffsetOutsideStaticArea"); } }
		internal static string ErrSegmentConfigInvalid { get { return Get("ErrSegmentConfigInvalid"); } }
		internal static string ErrSegmentsOverlap { get { return Get("ErrSegmentsOverlap"); } }
		internal static string ErrStaticAreaNotDefined { get { return Get("ErrStaticAreaNotDefined"); } }
		internal static string GuidIsNoApplication { get { return Get("GuidIsNoApplication"); } }
		internal static string OverwritePersistentVariables { get { return Get("OverwritePersistentVariables"); } }
		internal static string PersistentConfigName { get { return Get("PersistentConfigName"); } }
		internal static string SavingPersistentValues { get { return Get("SavingPersistentValues"); } }
	}
}
