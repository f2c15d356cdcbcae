/*
 * Creates one trace selection editor at construction and returns that same instance from every
 * CreatePropertyViewEditor call, so every request shares the constructor's project handle and
 * object Guid.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	#region "using"
	using System;

	using System.Windows.Forms;

	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.VisualElemRepository;

	#endregion

	public class InputAssistantTraceEditorFactory : IPropertyViewEditorFactory
	{
		#region "members"
		private InputAssistantTraceTreeTableViewEditor _editor = null;
		#endregion

		public InputAssistantTraceEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
			_editor = new InputAssistantTraceTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}

		#region IPropertyViewEditorFactory Members

		/// <summary>
		/// create editor
		/// </summary>
		/// <param name="guid">GUID</param>
		/// <returns></returns>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			// The guid argument is ignored; callers get the shared instance, not a new editor.
			return _editor;
		}
		#endregion
	}
}
