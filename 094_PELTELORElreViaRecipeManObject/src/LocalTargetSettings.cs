/*
 * Exposes the recipe manager's target settings, each looked up by the RecipeManager\ prefix plus a
 * setting name, e.g. "RecipeManager\TokenSeparator". Every property asks the target settings
 * provider again on each access. Each call passes the default the setting takes when the device
 * does not give it, and these defaults are of different types: int, string and bool.
 */
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// The recipe manager's target settings (section "RecipeManager" of the device description),
	/// with the values a device gets that does not give them.
	/// </summary>
	internal static class LocalTargetSettings
	{
		/// <summary>
		/// The trailing backslash separates the section from the setting name in the joined path.
		/// </summary>
		private const string PATH_BASE = "RecipeManager\\";

		internal static IRegisteredTargetSetting StorageType
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "StorageType", 0); }
		}

		internal static IRegisteredTargetSetting TokenSeparator
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "TokenSeparator", ":="); }
		}

		internal static IRegisteredTargetSetting AutoSaveRecipes
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "AutoSaveRecipes", true); }
		}

		internal static IRegisteredTargetSetting SelectedColumns
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "SelectedColumns", "0|1"); }
		}

		internal static IRegisteredTargetSetting FilePath
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "FilePath", string.Empty); }
		}

		internal static IRegisteredTargetSetting FileExtension
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "FileExtension", ".txtrecipe"); }
		}

		internal static IRegisteredTargetSetting RecipesInPlc
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(PATH_BASE + "RecipesInPlc", true); }
		}
	}
}
