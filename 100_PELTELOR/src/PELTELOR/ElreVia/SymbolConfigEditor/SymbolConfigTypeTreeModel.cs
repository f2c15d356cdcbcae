using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The types whose members are configured: the signatures the compiler has (a structure or
	/// function block is a signature too) and the selected types that the object stores. It has no
	/// view; the type editor shows one of its types. It holds the undo history of the editor.
	/// </summary>
	internal class SymbolConfigTypeTreeModel : SymbolConfigEditorBaseModel
	{
		internal SymbolConfigTypeTreeModel(SymbolConfigEditor symbolConfigEditor)
			: base(symbolConfigEditor, null, new UndoManager())
		{
		}

		protected internal override IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon)
		{
			comCon = null;
			switch (sigType)
			{
				case SignatureType.FromCompiler:
					_bDuringForcedCompile = true;
					try
					{
						ISymbolConfigObject9 sco9 = this.Symbols as ISymbolConfigObject9;
						if (sco9 != null)
							return sco9.GetAvailableTopLevelSignatures(bForceCompile, ref comCon);
						return this.Symbols.GetAvailableTopLevelSignatures(bForceCompile);
					}
					finally
					{
						_bDuringForcedCompile = false;
					}
				case SignatureType.FromObject:
					return Symbols.SelectedTypes;
				default:
					throw new System.InvalidOperationException();
			}
		}

		/// <summary>The type's signature of the given side, looked up by its id, then by its qualified name.</summary>
		internal override ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stTypeId, string stFullQualifiedBaseType)
		{
			var node = GetPouNode(stTypeId, stFullQualifiedBaseType);
			if (node == null)
				return null;
			return sigType == SignatureType.FromCompiler ? node.SignatureFromCompiler : node.SignatureFromObject;
		}
	}
}
