namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Returns the same shared editor for every guid. The argument is ignored, so one factory
	/// serves all input action cells.
	/// </summary>
	public class GenericInputActionEditorFactory : PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory
	{
		#region constructors

		/// <summary>
		/// Constructs the property view editor factory.
		/// </summary>
		public GenericInputActionEditorFactory()
			{
			}

		#endregion constructors

		#region IPropertyViewEditorFactory Member
		
		/// <summary>
		/// Creates a property view editor for the given unique id.
		/// </summary>
		/// <param name="guid">The unique identifier for the editor.</param>
		/// <returns>Returns the property view editor for the given GUID.</returns>
		public PELTELOR.ElreVia.PropertyView.IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
		{
			// Also creates the action-to-factory map on first use.
			return GenericInputActionTreeTableViewEditor.GenericEditor;
		}

		#endregion IPropertyViewEditorFactory Member
	}
}
