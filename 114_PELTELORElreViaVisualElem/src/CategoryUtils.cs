namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Property view categories of the input nodes (a category text lists its categories
	/// separated by '|').
	/// </summary>
	internal static class CategoryUtils
	{
		/// <summary>The category of the hotkeys node and its children.</summary>
		internal const string HotkeysRootCategory = "Input|Hotkeys";

		/// <summary>The category of an input event that has configured actions.</summary>
		internal const string ConfiguredInputActionsCategory = "Input|Configured";
	}
}
