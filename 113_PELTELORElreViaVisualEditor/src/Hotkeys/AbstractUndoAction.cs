using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Base for all hotkeys undo actions 
	/// It takes care that the editor sends the ModificationDone event after
	/// each operation, and provides access to the editor's data model
	/// and the owned hotkeys
	/// </summary>
	public abstract class AbstractUndoAction
		: IUndoableAction
	{
		#region implementation interface

		/// <summary>
		/// Actual implementation of undo operations
		/// </summary>
		protected abstract object DoUndo();

		/// <summary>
		/// Actual implementation of redo operations
		/// </summary>
		protected abstract object DoRedo();

		#endregion

		#region constructors

		protected AbstractUndoAction(HotkeysEditor editor)
		{
			if(editor == null)
				throw new ArgumentNullException("editor");

			_editor = editor;
		}

		#endregion

		#region public members

		#region IUndoableAction Members

		public virtual string Description
		{
			get
			{
				return "NoDescription";
			}
		}

		/// <summary>
		/// ModificationDone is raised only after DoUndo returns; if DoUndo throws, no event is
		/// sent.
		/// </summary>
		public virtual object Undo()
		{
			object result = DoUndo(); 
			_editor.RaiseModificationDone(this);
			return result;
		}

		public virtual object Redo()
		{
			object result = DoRedo(); 
			_editor.RaiseModificationDone(this);
			return result;
		}

		/// <summary>
		/// Actions never merge, so each one is a separate undo step.
		/// </summary>
		public virtual bool Merge(IUndoableAction action)
		{
			return false;
		}

		#endregion

		#endregion

		#region protected members

		protected IHotkeysConfiguration GetModifiableHotkeys()
		{
			// The configuration is fetched from the editor on every call and is not cached.
			return _editor.GetHotkeys(true);
		}

		protected HotkeysEditor Editor
		{
			get
			{
				return _editor;
			}
		}

		#endregion

		#region members

		private HotkeysEditor _editor;

		#endregion
	}
}
