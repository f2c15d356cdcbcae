using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Internal interface IItemSelectionParentEditor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemSelectionParentEditor: IEditor
	{
		/// <summary>
		/// Provider.
		/// </summary>
		IItemProvider Provider{get;}

		/// <summary>
		/// Selection.
		/// </summary>
		IItemSelection Selection{get;}
	}
}
