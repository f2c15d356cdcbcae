// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigRootTreeTableNode : PELTELOR.ElreVia.Core.AbstractSymbolConfigPouContainerTreeTableNode
    {
        public SymbolConfigRootTreeTableNode(PELTELOR.ElreVia.Controls.Controls.ITreeTableModel arg0)
        {
        }
        public void WriteTo(System.Collections.Generic.IList<PELTELOR.ElreVia.Utilities.ISymbolConfigSignature> destList, PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject factory)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void UpdateVisibility()
        {
            throw new System.NotImplementedException();
        }

        public void AfterUpdateSignature()
        {
            throw new System.NotImplementedException();
        }

        public void RefreshSignaturesHierarchically(PELTELOR.ElreVia.Utilities.SignatureType sigType, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISymbolConfigSignature> sigs, PELTELOR.ElreVia.Utilities.LDictionary<string, PELTELOR.ElreVia.Core.LibrarySymbolInfo> libResTable)
        {
            throw new System.NotImplementedException();
        }

        public void PrepareForUpdate(PELTELOR.ElreVia.Utilities.SignatureType sigType)
        {
            throw new System.NotImplementedException();
        }
    }
}
