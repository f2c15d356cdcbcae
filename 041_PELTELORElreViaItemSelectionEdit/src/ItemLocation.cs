namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Location of the ItemSelectionEditorControl: left or right list.
	/// </summary>
	public enum ItemLocation
	{
		/// <summary>
		/// Left list.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Provider,
		/// <summary>
		/// Right list.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Selection
	}
}
