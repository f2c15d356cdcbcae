/*
 * Lists the actions the repository tool can be asked to perform, covering library, device, visual
 * element and visual style repositories, and the export and import of localizations.
 */
namespace PELTELOR.ElreVia.RepTool
{
	/// <summary>
	/// The action that the tool's command line asks for (one switch --NAME each).
	/// </summary>
	enum Action
	{
		/// <summary>
		/// None is the default value of an Action, since it comes first with value zero.
		/// </summary>
		None,
		/// <summary>
		/// Values are numbered from zero in declaration order, so inserting a member shifts the
		/// numbers of all the members after it.
		/// </summary>
		CreateLibRepos,
		RemoveLibRepos,
		DestroyLibRepos,
		MoveLibRepos,
		CheckLibRepos,
		DumpLibsAsCSV,
		InstallLib,
		InstallLibsRecurs,
		CompileLib,
		CompileLibsRecurs,
		CalculateReducedListOfLibraries,
		CalculateReducedListOfDevices,
		CheckLibraryAndDeviceRepository,
		AdaptLibsRecurs,
		UninstallLib,
		CreateVisuElemRepos,
		ClearVisuElemRepos,
		RemoveVisuElemRepos,
		InstallVisuElements,
		UninstallVisuElements,
		DestroyVisuElemRepos,
		MoveVisuElemRepos,
		CheckVisualElementInterface,
		CreateVisualElementInterface,
		CheckVisualElementProfile,
		InstallDevice,
		ImportDevice,
		UninstallDevice,
		InstallDevicesRecurs,
		CheckLibAttributesSvn,
		CreateVisuStylesRepos,
		RemoveVisuStylesRepos,
		DestroyVisuStylesRepos,
		MoveVisuStylesRepos,
		InstallVisuStyle,
		UninstallVisuStyle,
		ExportImportElementTextLists,
		InstallVisuElementsToExtension,
		UninstallVisuElementsFromExtension,
		ExportVisuProfileLocalization,
		ExportVisuExtensionLocalization,
		ImportVisuProfileLocalization,
		ImportVisuExtensionLocalization
	}
}
