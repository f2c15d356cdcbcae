/*
 * Supplies top-level POU signatures to the shared symbol tree model. Compiler-side signatures come
 * from the symbol configuration object, and object-side signatures come from its selected
 * signatures.
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    internal class SymbolConfigPouTreeModel : SymbolConfigEditorBaseModel
    {
        /// <summary>
        /// Passes the type model's undo manager, so both models record into the same undo history.
        /// </summary>
        internal SymbolConfigPouTreeModel(SymbolConfigEditor symbolConfigEditor, TreeTableView treeTableView)
            : base(symbolConfigEditor, treeTableView, symbolConfigEditor.TypeModel.UndoManager)
        {
        }

        protected internal override IEnumerable<ISymbolConfigSignature> GetSignatures(SignatureType sigType, bool bForceCompile, out ICompileContext17 comCon)
        {
            comCon = null;
            switch (sigType) {
                case SignatureType.FromCompiler: {
                        IEnumerable<ISymbolConfigSignature> sigs;
                        // The flag stops the base model's AfterCompile handler from reloading
                        // during this fetch, and finally clears it even when the fetch throws.
                        _bDuringForcedCompile = true;
                        try {
                            // The newer interface also returns the compile context; the older call
                            // leaves comCon null.
                            ISymbolConfigObject9 sco9 = this.Symbols as ISymbolConfigObject9;
                            if (sco9 != null) {
                                sigs = sco9.GetAvailableTopLevelSignatures(bForceCompile, ref comCon);
                            }
                            else {
                                sigs = this.Symbols.GetAvailableTopLevelSignatures(bForceCompile);
                            }
                        }
                        finally {
                            _bDuringForcedCompile = false;
                        }
                        return sigs;
                    }
                case SignatureType.FromObject:
                    return Symbols.SelectedSignatures;
                default:
                    // Any other signature source is rejected.
                    throw new System.InvalidOperationException();
            }
        }
    }
}
