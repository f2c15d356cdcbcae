namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// An itemSelectionEditorControl that has additional columns.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemHasAdditionalColumns
	{
		/// <summary>
		/// Number of additional columns.
		/// </summary>
		int ColumnCount{get;}

		/// <summary>
		/// Titles of the additional columns.
		/// </summary>
		string[] ColumnTitles{get;}

		/// <summary>
		/// Renderers for the columns.
		/// </summary>
		IItemAdditionalColumnRenderer[] Renderers{get;}

		/// <summary>
		/// Editors.
		/// </summary>
		IItemAdditionalColumnEditor[] Editors{get;}

		/// <summary>
		/// Which column values can be edited?
		/// </summary>
		bool[] ColumnsEditable{get;}
	}
}
