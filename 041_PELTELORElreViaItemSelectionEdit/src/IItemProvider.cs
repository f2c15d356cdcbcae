namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Provider part of an IItemSelectionEditor.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemProvider
	{
  		/// <summary>
		/// The root item of the tree in the left part.
		/// </summary>
		IItem Sentinel{get;}

		/// <summary>
		/// Refreshes the list and/or the tree.
		/// </summary>
		void Refresh();
	}
}
