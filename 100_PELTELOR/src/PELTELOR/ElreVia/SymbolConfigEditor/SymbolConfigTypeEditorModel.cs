using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The model of the type editor: the one type of a variable, with its members as they stand
	/// in the type tree model. It shares the type tree model's undo history and up-to-date state.
	/// </summary>
	internal class SymbolConfigTypeEditorModel : SymbolConfigEditorBaseModel
	{
		private readonly SymbolConfigTypeTreeModel _typeModel;
		private readonly SymbolConfigVariableTreeTableNode _variableNode;

		internal SymbolConfigTypeEditorModel(SymbolConfigEditor typeEditor, TreeTableView treeTableView, SymbolConfigVariableTreeTableNode variableNode, SymbolConfigTypeTreeModel typeModel)
			: base(typeEditor, treeTableView, typeModel.UndoManager)
		{
			_typeModel = typeModel;
			_variableNode = variableNode;
			NsHelperCache = typeModel.NsHelperCache;
		}

		protected internal override IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon)
		{
			comCon = _typeModel.LastSeenCompileContext;
			var sig = _typeModel.GetTypeSignature(sigType, _variableNode.TypeId, _variableNode.FullQualifiedBaseType);
			return sig == null ? new ISymbolConfigSignature[0] : new ISymbolConfigSignature[] { sig };
		}

		protected override void CheckLanguageModelUpToDate()
		{
			LanguageModelUpToDate = _typeModel.LanguageModelUpToDate;
		}

		internal override ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stTypeId, string stFullQualifiedBaseType)
		{
			return _typeModel.GetTypeSignature(sigType, stTypeId, stFullQualifiedBaseType);
		}

		/// <summary>The type's row: the one POU row of this model.</summary>
		internal SymbolConfigPouTreeTableNode TypeNode
		{
			get { return GetPouNode(_variableNode.TypeId, _variableNode.FullQualifiedBaseType); }
		}
	}
}
