using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    /// <summary>
    /// Base for diff nodes that own child nodes and keep the content provider they were built from,
    /// so subclasses can reach the compared object through it.
    /// </summary>
    internal abstract class ParentDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected IDiffGenericContentProviderBase _provider;
        /// <summary>
        /// Starts empty in the constructor and only grows through AddChild; ChildNodes hands out
        /// this same list, so callers holding it see later additions.
        /// </summary>
        private LList<IDiffGenericNode> _children;
        public abstract bool EqualsFlat(IDiffGenericNode other);

        abstract public Icon Icon { get; }
        abstract public string GetString();

        internal ParentDiffNode(IDiffGenericContentProviderBase provider)
        {
            _provider = provider;
            _children = new LList<IDiffGenericNode>();
        }

        public IDiffGenericContentProviderBase Provider { get { return _provider; } }

        public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }
    }
    /// <summary>
    /// Class used for the visual elements during trace comperation and present only the node titles to 
    /// the user, e.g. "Diagnostics".
    /// Formally this class is inherited from AttributedDiffNode, because it holds at least its own IDiffGenericContentProviderBase 
    /// like the leaves holding a snippet object.
    /// There is no concrete visual element inheriting from this, but if we were ever to develop a visual elemnt using a title only and 
    /// to compare it in the trace comperation, this provider aware base class is already in place for the future concrete implementation.
    /// </summary>
    /// <version>Implementation version: 3.5</version>
    internal class TitledDiffNode : ParentDiffNode, IDiffGenericNode, IDiffGenericListMemberNode
    {
        readonly private string _stTitle;
        readonly private Icon _icon;

        internal TitledDiffNode(IDiffGenericContentProviderBase provider, string stTitle, Icon icon)
            : base(provider)
        {
            _stTitle = stTitle;
            _icon = icon;
        }

        /// <summary>
        /// Matches on type and title only; icon, provider and children are ignored, so two titled
        /// nodes with equal text count as the same node on this level.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            TitledDiffNode castedOtherNode = other as TitledDiffNode;
            return ((castedOtherNode != null) && (castedOtherNode.GetString() == this.GetString()));
        }

        public override System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        public override string GetString()
        {
            return _stTitle;
        }

        /// <summary>
        /// Does nothing here, so a titled node never changes the list it belongs to; subclasses
        /// override to apply insertions and deletions.
        /// </summary>
        public virtual void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> insertions, System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> deletions)
        {
        }

        /// <summary>
        /// Always zero and ignores assignments; subclasses that need a position in a list must
        /// override both accessors.
        /// </summary>
        public virtual int VirtualIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns null unless the provider is a snippet provider whose parent is a trace packet
        /// provider; callers must check for null before modifying anything.
        /// </summary>
        protected ITraceMgrPacket GetPacketToModify(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject)
        {
            ITraceMgrPacket traceMgrPacketToModify = null;
            IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;
            if (snippetProvider != null)
            {
                ITraceMgrPacketDiffGenericContentProvider parentProvider = snippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider;
                if (parentProvider != null)
                {
                    traceMgrPacketToModify = parentProvider.GetPacket(modifiableObject);
                }
            }
            return traceMgrPacketToModify;
        }
    }
}
