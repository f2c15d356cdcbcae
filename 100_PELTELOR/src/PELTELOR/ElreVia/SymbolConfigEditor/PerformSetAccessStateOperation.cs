using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Sets the access of variables (a check box click, an edited access cell, a cleanup) and
	/// keeps their accesses before and after for undo and redo. PerformAndRecord does the change;
	/// Redo and Undo apply the recorded accesses again and save the editor's object.
	/// </summary>
	internal class PerformSetAccessStateOperation : IUndoableAction
	{
		private readonly SymbolConfigEditor _editor;
		private readonly LList<SetCheckBoxBackup> _backups = new LList<SetCheckBoxBackup>();

		internal PerformSetAccessStateOperation(SymbolConfigEditor symbolConfigEditor)
		{
			_editor = symbolConfigEditor;
		}

		/// <summary>True when the recorded change changed any variable.</summary>
		internal bool WasEffective
		{
			get { return _backups.Count > 0; }
		}

		internal void PerformAndRecord(CheckState newCheckState, IEnumerable<AbstractSymbolConfigTreeTableNode> nodes)
		{
			var parents = new ChildFirstUpdateSet();
			foreach (var node in nodes)
				node.SetCheckStateRecursively(newCheckState, parents, _backups);
			parents.Update();
		}

		internal void PerformAndRecord(SymbolConfigVariableTreeTableNode node, SymbolAccess newAccess)
		{
			node.SetAccessState(newAccess, _backups);
			UpdateParents(new SetCheckBoxBackup[] { _backups[_backups.Count - 1] });
		}

		private static void UpdateParents(IEnumerable<SetCheckBoxBackup> backups)
		{
			var parents = new ChildFirstUpdateSet();
			foreach (var backup in backups)
				parents.Add(backup.Node.InternalParent);
			parents.Update();
		}

		public string Description
		{
			get { return GetType().Name; }
		}

		public object Redo()
		{
			foreach (var backup in _backups)
				backup.Node.SetAccessStateReplay(backup.NewAccess);
			UpdateParents(_backups);
			Commit();
			return null;
		}

		public object Undo()
		{
			for (int i = _backups.Count - 1; i >= 0; i--)
				_backups[i].Node.SetAccessStateReplay(_backups[i].OldAccess);
			UpdateParents(_backups);
			Commit();
			return null;
		}

		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>A top-level editor stores the new accesses; a type editor's are stored on OK.</summary>
		private void Commit()
		{
			if (_editor.ParentVariableNode == null && _editor.GetObjectToModify() != null)
				_editor.Save(true);
		}
	}
}
