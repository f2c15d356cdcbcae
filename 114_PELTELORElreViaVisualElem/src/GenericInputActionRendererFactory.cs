namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Returns the shared renderer for any guid; the argument is ignored.
	/// </summary>
	public class GenericInputActionRendererFactory : PELTELOR.ElreVia.PropertyView.IPropertyViewRendererFactory
	{
		#region constructors

		/// <summary>
		/// Constructs the property view editor factory.
		/// </summary>
		public GenericInputActionRendererFactory()
		{
		}

		#endregion constructors
		
		#region IPropertyViewEditorFactory Member
		
		/// <summary>
		/// Creates a property view editor for the given unique id.
		/// </summary>
		/// <param name="guid">The unique identifier for the editor.</param>
		/// <returns>Returns the property view editor for the given GUID.</returns>
		public PELTELOR.ElreVia.PropertyView.IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			// First access also builds the static string format used for drawing.
			return GenericInputActionTreeTableViewRenderer.GenericRenderer;
		}
		
		#endregion IPropertyViewEditorFactory Member
	}
}
