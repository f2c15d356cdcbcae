using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Lets the stored signatures of the chosen rows take the library version the compiler has
	/// now; Undo keeps their stored library again. Each step stores the configuration.
	/// </summary>
	internal class UpdateLibraryIdsAction : IUndoableAction
	{
		private readonly SymbolConfigEditor _editor;
		private readonly List<SymbolConfigPouTreeTableNode> _nodes;

		internal UpdateLibraryIdsAction(SymbolConfigEditor editor, List<SymbolConfigPouTreeTableNode> toUpdate)
		{
			_editor = editor;
			_nodes = new List<SymbolConfigPouTreeTableNode>(toUpdate);
		}

		public string Description
		{
			get { return GetType().Name; }
		}

		public object Redo()
		{
			Set(true);
			return null;
		}

		public object Undo()
		{
			Set(false);
			return null;
		}

		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		private void Set(bool bTakeCompilerLibrary)
		{
			if (_editor.GetObjectToModify() == null)
				return;
			foreach (var node in _nodes)
			{
				node.TakeLibraryIdFromCompiler = bTakeCompilerLibrary;
				node.AfterUpdateSignature();
			}
			_editor.Save(true);
		}
	}
}
