/*
 * Factory that hands out an input-assistant text box cell editor bound to one project handle and
 * owning object guid.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    public class InputAssistantTextBoxEditorFactory : ElreVia.Controls.Controls.ITreeTableViewEditorFactory
    {
		private InputAssistantTextBoxTreeTableViewEditor _editor;
		
		public InputAssistantTextBoxEditorFactory (int nProjectHandle, Guid owningObjectGuid)
		{
			_editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}
		
		#region ITreeTableViewEditorFactory Members

		public ITreeTableViewEditor CreateTreeTableViewEditor(Guid guid)
		{
			// The guid argument is ignored. Every call returns the one editor built in the
			// constructor, so all cells share that instance.
			return _editor;
		}

		#endregion
	}
}
