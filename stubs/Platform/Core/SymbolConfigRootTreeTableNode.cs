// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigRootTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
    {
        public SymbolConfigRootTreeTableNode(ITreeTableModel arg0)
        {
        }
        public void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void UpdateVisibility()
        {
            throw new NotImplementedException();
        }

        public void AfterUpdateSignature()
        {
            throw new NotImplementedException();
        }

        public void RefreshSignaturesHierarchically(SignatureType sigType, IEnumerable<ISymbolConfigSignature> sigs, LDictionary<string, LibrarySymbolInfo> libResTable)
        {
            throw new NotImplementedException();
        }

        public void PrepareForUpdate(SignatureType sigType)
        {
            throw new NotImplementedException();
        }
    }
}
