// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class NetworkNode
    {
        public virtual NetworkNodeData GetNodeData() { throw new NotImplementedException(); }

        public virtual OnlineState EndUpdateOnlineState(IAsyncResult asyncResult) { throw new NotImplementedException(); }

        public virtual IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state) { throw new NotImplementedException(); }

        public virtual void FillPropertyTable(System.Collections.IDictionary dictionary) { }

        public virtual bool CanAddChildNode(NetworkNode node) { throw new NotImplementedException(); }

        public virtual string TreeString { get; set; }

        public virtual string GetNodeAddress() { throw new NotImplementedException(); }

        public virtual string Name { get; set; }

        public virtual string NewName { get; set; }

        public virtual NodeResolverInfo ResolverInfo { get; set; }

        public int ChildCount { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IParent Parent { get; set; }

        public OnlineState OnlineState { get; set; }

        public IImageIndexes ImageIndexes { get; set; }

        public object _nodeResolverInfo { get; set; }

        public System.Collections.Generic.IEnumerable<NetworkNode> _children { get; set; }

        public void RemoveChild(NetworkNode child)
        {
            throw new NotImplementedException();
        }

        public object GetChild(int nIx)
        {
            throw new NotImplementedException();
        }

        public int AddChild(NetworkNode devNode)
        {
            throw new NotImplementedException();
        }

        public int GetIndex(NetworkNode device)
        {
            throw new NotImplementedException();
        }

        public string GetBlockDriverAddress()
        {
            throw new NotImplementedException();
        }
        public object Children { get; set; }

        public bool HasChildren { get; set; }
    }
}
