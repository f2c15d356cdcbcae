// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigTypeTreeModel
    {
        public SymbolConfigTypeTreeModel(UserControl arg0)
        {
        }
        public IList<object> NodesNotPresentInCompileContext { get; set; }

        public IList<object> NodesWithChangedLibraryPath { get; set; }

        public NsHelperCacheManager.NsHelperCacheInstance NsHelperCache { get; set; }

        public IMetaObject MetaObject { get; set; }

        public IUndoManager UndoManager { get; set; }

        public ISymbolConfigSignature GetTypeSignature(SignatureType sigType, string stTypeId, string stFullQualifiedBaseType)
        {
            throw new NotImplementedException();
        }

        public void WriteTo(object selectedTypes, ISymbolConfigObject symbolConfigObject)
        {
            throw new NotImplementedException();
        }

        public void Reload()
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SetShowFlags(bool arg0, bool arg1, bool arg2)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
