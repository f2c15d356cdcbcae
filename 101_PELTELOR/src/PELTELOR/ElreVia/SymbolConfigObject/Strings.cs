/*
 * Looks up the symbol configuration's texts by key in the embedded resource set
 * "PELTELOR.ElreVia.SymbolConfigObject.Strings". Each property reads one fixed key through
 * GetString, which goes through the one shared ResourceManager and the static Culture, so every
 * text follows whatever Culture is set at the time of the read.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// The texts of the symbol configuration, from the resource set "PELTELOR.ElreVia.SymbolConfigObject.Strings".
	/// </summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The manager is built on the first read and kept, so later lookups reuse its
				// loaded resource sets instead of opening the assembly resources again.
				if (null == s_resourceManager)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SymbolConfigObject.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		/// <summary>
		/// A null Culture, the default, makes ResourceManager.GetString use the current UI culture;
		/// setting it switches every text read afterwards.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		internal static string GetString(string name)
		{
			// ResourceManager.GetString returns null for a key missing from every culture's
			// resources, so callers formatting the result receive null rather than an exception.
			return ResourceManager.GetString(name, Culture);
		}

		internal static string SymbolConfigObjectName
		{
			get { return GetString("SymbolConfigObjectName"); }
		}

		internal static string SymbolConfigObjectDescription
		{
			get { return GetString("SymbolConfigObjectDescription"); }
		}

		internal static string AllPathesForX0X1AreShadowed
		{
			get { return GetString("AllPathesForX0X1AreShadowed"); }
		}

		internal static string AllPathesForX0X1InLibraryX2AreShadowed
		{
			get { return GetString("AllPathesForX0X1InLibraryX2AreShadowed"); }
		}

		internal static string AllPathesforX0X1AreShadowedAnotherWorkaround
		{
			get { return GetString("AllPathesforX0X1AreShadowedAnotherWorkaround"); }
		}

		internal static string OptimizedOutputLayoutCalculatorConditionX0X1
		{
			get { return GetString("OptimizedOutputLayoutCalculatorConditionX0X1"); }
		}

		internal static string OptimizedOutputLayoutCalculatorDescriptionX0
		{
			get { return GetString("OptimizedOutputLayoutCalculatorDescriptionX0"); }
		}

		internal static string OptimizedOutputLayoutCalculatorName
		{
			get { return GetString("OptimizedOutputLayoutCalculatorName"); }
		}

		/// <summary>
		/// From here on the resource keys carry dots where the property names carry underscores, so
		/// renaming a property must not change its key string.
		/// </summary>
		internal static string SymbolConfigCategory_Text
		{
			get { return GetString("SymbolConfigCategory.Text"); }
		}

		internal static string SymbolConfig_Error_PropertyNotSupported
		{
			get { return GetString("SymbolConfig.Error.PropertyNotSupported"); }
		}

		internal static string SymbolConfig_Error_ApplicationNotCompiled
		{
			get { return GetString("SymbolConfig.Error.ApplicationNotCompiled"); }
		}

		internal static string SymbolConfig_Error_SymbolConfigWriteProtected
		{
			get { return GetString("SymbolConfig.Error.SymbolConfigWriteProtected"); }
		}

		internal static string SymbolConfig_Warning_DevAppGenerateAsSeparateApp
		{
			get { return GetString("SymbolConfig.Warning.DevAppGenerateAsSeparateApp"); }
		}
	}
}
