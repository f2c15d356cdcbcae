// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SymbolConfigTypeTreeModel
    {
        public SymbolConfigTypeTreeModel(System.Windows.Forms.UserControl arg0)
        {
        }
        public System.Collections.Generic.IList<object> NodesNotPresentInCompileContext { get; set; }

        public System.Collections.Generic.IList<object> NodesWithChangedLibraryPath { get; set; }

        public PELTELOR.ElreVia.Core.NsHelperCacheManager.NsHelperCacheInstance NsHelperCache { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IUndoManager UndoManager { get; set; }

        public PELTELOR.ElreVia.Utilities.ISymbolConfigSignature GetTypeSignature(PELTELOR.ElreVia.Utilities.SignatureType sigType, string stTypeId, string stFullQualifiedBaseType)
        {
            throw new System.NotImplementedException();
        }

        public void WriteTo(object selectedTypes, PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject symbolConfigObject)
        {
            throw new System.NotImplementedException();
        }

        public void Reload()
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void SetShowFlags(bool arg0, bool arg1, bool arg2)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }
    }
}
