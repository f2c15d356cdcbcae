/*
 * Records a change of the comment and attribute filters as one undo step. The constructor copies
 * the new values from the dialog and the current ones from the object, and Redo and Undo each
 * write one of the two sets back and save.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>Sets the comment and attribute filters chosen in the dialog; Undo sets the ones before.</summary>
	internal class SetCommentAttributeConfigUndoOperation : IUndoableAction
	{
		private readonly SymbolConfigEditor _editor;
		private readonly int _nNewCommentFilter, _nNewAttributeFilter;
		private readonly string _stNewAttributeFilterData;
		private readonly int _nOldCommentFilter, _nOldAttributeFilter;
		private readonly string _stOldAttributeFilterData;

		internal SetCommentAttributeConfigUndoOperation(SymbolConfigEditor editor, CommentAttributeConfigDialog dialog)
		{
			_editor = editor;
			_nNewCommentFilter = dialog.CommentFilterType;
			_nNewAttributeFilter = dialog.AttributeFilterType;
			_stNewAttributeFilterData = dialog.AttributeFilterData;
			// It must be built before the new values are applied, or the old values read here
			// would already be the new ones; when the object lacks ISymbolConfigObject10, the old
			// values stay 0, 0 and null.
			var symbolConfigObject = editor.GetSymbolConfigObject(false) as ISymbolConfigObject10;
			if (symbolConfigObject != null)
			{
				_nOldCommentFilter = symbolConfigObject.SymbolCommentFilterType;
				_nOldAttributeFilter = symbolConfigObject.SymbolAttributeFilterType;
				_stOldAttributeFilterData = symbolConfigObject.SymbolAttributeFilterData;
			}
		}

		public string Description
		{
			get { return GetType().Name; }
		}

		public object Redo()
		{
			Set(_nNewCommentFilter, _nNewAttributeFilter, _stNewAttributeFilterData);
			return null;
		}

		public object Undo()
		{
			Set(_nOldCommentFilter, _nOldAttributeFilter, _stOldAttributeFilterData);
			return null;
		}

		public bool Merge(IUndoableAction action)
		{
			// Each change stays its own undo step.
			return false;
		}

		private void Set(int nCommentFilter, int nAttributeFilter, string stAttributeFilterData)
		{
			// The object is fetched anew, with true, on every call; if it lacks the interface,
			// nothing is written or saved.
			var symbolConfigObject = _editor.GetSymbolConfigObject(true) as ISymbolConfigObject10;
			if (symbolConfigObject == null)
				return;
			symbolConfigObject.SymbolCommentFilterType = nCommentFilter;
			symbolConfigObject.SymbolAttributeFilterType = nAttributeFilter;
			symbolConfigObject.SymbolAttributeFilterData = stAttributeFilterData;
			_editor.Save(true);
		}
	}
}
