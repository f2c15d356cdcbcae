// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NetworkNode
    {
        public virtual PELTELOR.ElreVia.OnlineUI.GatewayTree.NetworkNodeData GetNodeData() { throw new System.NotImplementedException(); }

        public virtual object EndUpdateOnlineState(System.IAsyncResult asyncResult) { throw new System.NotImplementedException(); }

        public virtual System.IAsyncResult BeginUpdateOnlineState(System.AsyncCallback callback, object state) { throw new System.NotImplementedException(); }

        public virtual void FillPropertyTable(System.Collections.IDictionary dictionary) { }

        public virtual bool CanAddChildNode(PELTELOR.ElreVia.Core.NetworkNode node) { throw new System.NotImplementedException(); }

        public virtual string TreeString { get; set; }

        public virtual string GetNodeAddress() { throw new System.NotImplementedException(); }

        public virtual string Name { get; set; }

        public virtual string NewName { get; set; }

        public virtual PELTELOR.ElreVia.Core.NodeResolverInfo ResolverInfo { get; set; }

        public int ChildCount { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IParent Parent { get; set; }

        public object OnlineState { get; set; }

        public PELTELOR.ElreVia.Core.IImageIndexes ImageIndexes { get; set; }

        public object _nodeResolverInfo { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.NetworkNode> _children { get; set; }

        public void RemoveChild(PELTELOR.ElreVia.Core.NetworkNode child)
        {
            throw new System.NotImplementedException();
        }

        public object GetChild(int nIx)
        {
            throw new System.NotImplementedException();
        }

        public int AddChild(PELTELOR.ElreVia.Core.NetworkNode devNode)
        {
            throw new System.NotImplementedException();
        }

        public int GetIndex(PELTELOR.ElreVia.Core.NetworkNode device)
        {
            throw new System.NotImplementedException();
        }

        public string GetBlockDriverAddress()
        {
            throw new System.NotImplementedException();
        }
        public object Children { get; set; }

        public bool HasChildren { get; set; }
    }
}
