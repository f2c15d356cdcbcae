namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
	#region Using Directives
	
	using System;
	using PELTELOR.ElreVia.PropertyView;
	
	#endregion /Using Directives
	
	/// <summary>
	/// Factory to create the editor to edit application instances.
	/// </summary>
	/// <remarks>
	/// created 26.04.2010 <br/>
	/// last change 28.04.2010 <br/>
	/// </remarks>
	internal sealed class InputAssistantApplicationEditorFactory : IPropertyViewEditorFactory
	{
		#region Fields
		
		/// <summary>
		/// The statically reused editor.
		/// </summary>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		private InputAssistantApplicationTreeTableViewEditor _editor = null;
		
		#endregion /Fields
		
		#region Construction
		
		//----------------------------------------------------------------
		/// <summary>
		/// Creates a new instance of <see cref="InputAssistantApplicationEditorFactory"/>.
		/// </summary>
		/// <param name="nProjectHandle">the project handle</param>
		/// <param name="owningObjectGuid">the owning object GUID</param>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		public InputAssistantApplicationEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
		        // One editor is built per factory and bound to this project handle and owning
		        // object; every property edited through this factory shares it.
		        _editor = new InputAssistantApplicationTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}
		
		#endregion /Construction
		/// <summary>
		/// The guid argument is ignored; the same editor instance is returned for every call, so
		/// the editor must keep no per-edit state in fields.
		/// </summary>
		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
        {
            return _editor;
        }
	}
}
