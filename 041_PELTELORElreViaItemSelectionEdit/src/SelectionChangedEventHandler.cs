namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Event handler for selection changed events.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);
}
