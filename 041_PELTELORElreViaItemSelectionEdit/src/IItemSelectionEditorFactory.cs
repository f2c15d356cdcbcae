namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// Factory for a selection editor control.
	/// </summary>
	/// <remarks>
	/// Implemented by the factory for the tabbed IItemSelectionParentEditor.
	/// </remarks>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemSelectionEditorFactory
	{

		/// <summary>
		/// Creates the selection editor.
		/// </summary>
		/// <param name="parentEditor">Tabbed parent editor</param>
		/// <returns>New selection editor</returns>
		/// <remarks>
		/// The parent provides provider and selection now itself.<p/>
		/// <b>Note</b>: these properties are both editor states and must not be changed by 
		/// factory methods.
		/// </remarks>
        IItemSelectionEditorControl CreateSelectionEditorControl(IItemSelectionParentEditor parentEditor);
	}
}
