// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Nodes about to be pasted into a structured view. Listeners may rename the objects to paste
    /// or take them out of ObjectsToPaste; GetPasteAdjustment then tells the outcome for a node.
    /// </summary>
    public class SVNodesPastingEventArgs : EventArgs
    {
        public SVNodesPastingEventArgs(IEnumerable<ISVNode> nodes)
        {
            ISVNode[] nodeArray = nodes.ToArray();
            ObjectsToPaste = nodeArray.Select(n => (IPastedObject2)new NodeToPaste(n)).ToList();
            ISVNode first = nodeArray.FirstOrDefault();
            ProjectHandle = first != null ? first.ProjectHandle : -1;
            SelectedNodeGuid = first != null && first.Parent != null ? first.Parent.ObjectGuid : Guid.Empty;
        }

        public int ProjectHandle { get; private set; }

        /// <summary>The node pasted into (Guid.Empty at the top level).</summary>
        public Guid SelectedNodeGuid { get; private set; }

        public IList<IPastedObject2> ObjectsToPaste { get; private set; }

        /// <summary>The object to paste for the node, with the name it gets; null when it was taken out.</summary>
        public IPastedObject2 GetPasteAdjustment(ISVNode node)
        {
            return ObjectsToPaste.FirstOrDefault(p => p.ObjectGuid == node.ObjectGuid);
        }

        /// <summary>Whether every object left to paste keeps the parent it was pasted below.</summary>
        public static bool CanHandlePasteEvent(SVNodesPastingEventArgs e)
        {
            return e.ObjectsToPaste.OfType<NodeToPaste>().All(p => p.ParentSVNodeGuid == p.InitialParentGuid);
        }

        class NodeToPaste : IPastedObject2
        {
            readonly ISVNode _node;
            string _stName;

            internal NodeToPaste(ISVNode node)
            {
                _node = node;
                _stName = node.Name;
                InitialParentGuid = node.Parent != null ? node.Parent.ObjectGuid : Guid.Empty;
                ParentSVNodeGuid = InitialParentGuid;
            }

            internal Guid InitialParentGuid { get; private set; }

            public int PastePosition { get; set; }

            public Guid ObjectGuid { get { return _node.ObjectGuid; } }

            public string Name { get { return _stName; } }

            public Guid ParentSVNodeGuid { get; set; }

            IObject _replacement;

            /// <summary>The node's object, or the object a listener put in its place.</summary>
            public IObject Object
            {
                get
                {
                    if (_replacement != null)
                        return _replacement;
                    IMetaObject metaObject = _node.GetObjectToRead();
                    return metaObject != null ? metaObject.Object : null;
                }
                set { _replacement = value; }
            }

            public IObjectProperty[] Properties
            {
                get
                {
                    IMetaObjectStub stub = _node.GetMetaObjectStub();
                    return stub != null ? stub.Properties : new IObjectProperty[0];
                }
            }

            public Guid OldObjectGuid { get { return _node.ObjectGuid; } }

            public Guid OldParentSVNodeGuid { get { return InitialParentGuid; } }

            public Guid SrcParentSVNodeGuid { get { return InitialParentGuid; } }

            public int SrcChildIndex { get { return _node.Index; } }

            public void ChangeName(string stName)
            {
                _stName = stName;
            }

            public void RemoveProperty(Guid propertyGuid)
            {
                throw new NotSupportedException("The properties of a node being pasted are not changed here.");
            }
        }
    }
}
