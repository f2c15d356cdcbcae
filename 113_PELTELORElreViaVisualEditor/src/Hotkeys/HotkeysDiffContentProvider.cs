/*
 * Bridges hotkey configurations into the generic diff dialog. GetTree turns an object's configured
 * hotkeys into a node tree under a sentinel root. The accept methods turn user choices on paired
 * left/right nodes into entries in a modifications table or, for access-right blocks, into a
 * per-hotkey map. Initialize must run before GetTree because it supplies the configuration source,
 * and Parent must be set before any accept step that walks up the viewer tree. The target object
 * is only written when Finish is called with commit true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Implementation of the <see cref="IDiffGenericSnippetProvider"/> interface to display hotkeys
    /// in the <see cref="T:PELTELOR.ElreVia.ProjectCompare.DiffDialog">diff dialog</see>
    /// and provide the necessary operations on hotkeys.
    /// </summary>
    [TypeGuid("{06EDCBBA-9E4B-472B-8D24-4D080ABC2C07}")]
    public class HotkeysDiffContentProvider: IHotkeysDiffSnippetProvider, IDiffGenericContentProviderBlockAccept
    {
        #region Members and Constructor

        /// <summary>
        /// Set through Parent; ParentViewer climbs from here to reach the viewer.
        /// </summary>
        private IDiffGenericContentProviderBase     _parent;
        private IHotkeysConfigurationProvider       _hotkeysProvider; // to retrieve the hotkeys configuration form nodes which are not IHotkeysDiffGenericNodes
        /// <summary>
        /// Records accepted insertions, deletions, value changes and child replacements until
        /// Finish applies them to an object.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;
        /// <summary>
        /// Companion provider for input-action nodes; it gets this provider as its parent and the
        /// same configuration source from Initialize.
        /// </summary>
        private readonly IInputActionFromHotkeysDiffSnippetProvider _inputActionDiffProvier;
        /// <summary>
        /// Hotkeys whose access-right block was accepted, each mapped to the right-side settings
        /// node whose children hold the rights to copy. A second accept on the same hotkey removes
        /// the entry.
        /// </summary>
        private readonly Dictionary<IHotkeyInput, HotkeySettingsNode> _acceptedAccessRights 
            = new Dictionary<IHotkeyInput, HotkeySettingsNode>();

        /// <summary>
        /// Default constructor. Simply creates an instance.
        /// </summary>
        public HotkeysDiffContentProvider()
        {
            // Both collaborators are obtained through Common.CreateInstance by GUID when the
            // provider is constructed.
            _modifications = Common.CreateInstance<IDiffGenericModificationsTable>(Guids.DiffModificationsTable);
            _inputActionDiffProvier = Common.CreateInstance<IInputActionFromHotkeysDiffSnippetProvider>(Guids.InputActionsFromHotkeysDiffSnippetProvider);
        }

        #endregion

        #region IHotkeysDiffSnippetProvider implementation

        /// <summary>
        /// This implementation is tied to objects implementing the
        /// <see cref="T:PELTELOR.ElreVia.VisualObject.IHotkeysConfigurationProvider"/> interface.
        /// These objects offer an <see cref="T:PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration"/> instance
        /// that specifies the hotkeys that were contributed by various other objects.
        /// </summary>
        /// <exception cref="T:System.InvalidOperationException"><see cref="O:PELTELOR.ElreVia.VisualEditor.Hotkeys.HotkeysDiffContentProvider.Initialize"/> was not called.</exception>
        /// <seealso cref="O:PELTELOR.ElreVia.VisualEditor.Hotkeys.HotkeysDiffContentProvider.Initialize"/>
        /// <seealso cref="M:PELTELOR.ElreVia.VisualObject.IHotkeysConfigurationProvider.GetHotkeysConfiguration"/>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            // Initialize sets _hotkeysProvider; without it no configuration can be read.
            if (_hotkeysProvider == null)
            {
                throw new InvalidOperationException("_hotkeysProvider not assigned");
            }
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The order of ConfiguredHotkeys becomes the order of the root's children; the hotkeys
            // are not sorted here.
            IHotkeysConfiguration config = _hotkeysProvider.GetHotkeysConfiguration(obj);

            // The sentinel root is never displayed and acts as the list node that hotkey
            // insertions and deletions are recorded against.
            SentinelDiffNode root = new SentinelDiffNode(this);
            foreach (IHotkeyInput hkInput in config.ConfiguredHotkeys)
            {
                root.AddChild(new HotkeyDiffNode(this, obj, hkInput));
            }

            return root;
        }

        #endregion

        #region IDiffGenericSnippetProvider implementation

        /// <seealso cref="P:PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetProvider.Parent"/>
        public IDiffGenericContentProviderBase Parent
        {
            get { return _parent; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Parent");
                }
                _parent = value;
                // The input-action provider is parented to this provider, not to value, so its
                // upward walk passes through here.
                _inputActionDiffProvier.Parent = this;
            }
        }
        #endregion

        #region IDiffGenericContentProviderBlockAccept Implementation

        /// <summary>
        /// Chooses the check by which side is missing: only a right node means insert, only a left
        /// node means delete, and both mean modify. For example, Left null with a HotkeyDiffNode on
        /// the right returns true.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            // node on one side missing
            if (selection.Left == null && selection.Right == null
                )
            {
                return false; // impossible (at least one element missing)
            }
            // Debug-only check that each present node belongs to this provider or is an
            // input-action node.
            ValidateSingleSelection(selection);
            if (selection.Left == null)
            {
                return CanInsert(selection.Right);
            }
            if (selection.Right == null)
            {
                return CanDelete(selection.Left);
            }
            return CanModify(selection.Left, selection.Right);
        }
        
        /// <summary>
        /// Inserts and deletes always report true. A pair with both sides reports what Modify
        /// returns, which is false for plain value modifications.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            ValidateSingleSelection(selection);
            bool accepted = true;
            if (selection.Left == null)
            {
                // node is inserted
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                // node is deleted
                Delete(selection.Left);
            }
            else
            {
                accepted = Modify(selection);
            }
            return accepted;
        }

        /// <summary>
        /// A block accept applies only to access-right nodes, and only when the enclosing hotkey
        /// exists on both sides. A hotkey present only on the right cannot take a block of its
        /// rights.
        /// </summary>
        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            ValidateSingleSelection(selection);

            if (selection.Left is HotkeyAccessRightNode || selection.Right is HotkeyAccessRightNode)
            {
                IDiffGenericNodePair hotkeyNodes = GetHotkeyNode(selection);
                Debug.Assert(hotkeyNodes != null, "hotkeyNodes != null");
                return hotkeyNodes.Left != null && hotkeyNodes.Right != null;
            }
            return false;
        }

        /// <summary>
        /// Toggles the hotkey's entry in _acceptedAccessRights. It then yields the selection's
        /// parent pair as accepted, so the whole access-rights group is marked rather than the
        /// single right.
        /// </summary>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            Debug.Assert(selection.Left is HotkeyAccessRightNode || selection.Right is HotkeyAccessRightNode);
            IDiffGenericNodePair hkNodes = GetHotkeyNode(selection);
            Debug.Assert(hkNodes != null, "hotkeyNodes != null");
            // The left hotkey node's Hotkey is the map key used for the toggle.
            HotkeyDiffNode leftRoot = hkNodes.Left as HotkeyDiffNode;
            Debug.Assert(leftRoot != null, "leftRoot != null");
            // find root of right tree
            IDiffGenericNodePair parent = ParentViewer.GetParentNode(selection);
            Debug.Assert(parent != null, "parent != null");
            // The right side of the selection's parent is the settings node whose children
            // AssignAccessRights later copies.
            HotkeySettingsNode rightParent = parent.Right as HotkeySettingsNode;
            Debug.Assert(rightParent != null, "rightParent != null");
            // Accepting the same hotkey's block again cancels the earlier acceptance.
            if (_acceptedAccessRights.ContainsKey(leftRoot.Hotkey))
            {
                _acceptedAccessRights.Remove(leftRoot.Hotkey);
            }
            else
            {
                _acceptedAccessRights.Add(leftRoot.Hotkey, rightParent);
            }
            yield return new KeyValuePair<IDiffGenericNodePair, bool>(parent, true);
        }
        
        #endregion
        
        #region Private - Accept Operation

        /// <summary>
        /// Debug.Assert is only active in debug builds, so these checks do nothing in release
        /// builds.
        /// </summary>
        private void ValidateSingleSelection(IDiffGenericNodePair selection)
        {
            Debug.Assert(
                selection != null && 
                (selection.Left != null || selection.Right != null)
            );
            Debug.Assert(
                selection.Left == null || 
                (selection.Left is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Left).Provider == this) ||
                selection.Left is IInputActionDiffGenericNode,
                "selection.Left == null || (selection.Left is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Left).Provider == this) || (selection.Left is IInputActionDiffGenericNode)"
            );
            Debug.Assert(
                selection.Right == null ||
                (selection.Right is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Right).Provider == this) ||
                selection.Right is IInputActionDiffGenericNode,
                "selection.Right == null || (selection.Right is IDiffGenericNodeWithProvider && ((IDiffGenericNodeWithProvider) selection.Right).Provider == this) || (selection.Right is IInputActionDiffGenericNode)"
            );
        }

        /// <summary>
        /// For an input-action child under an action node, child index 0 of the left action node is
        /// replaced with the right node and the method returns true. Every other pair is recorded
        /// as a value modification and returns false.
        /// </summary>
        private bool Modify(IDiffGenericNodePair nodes)
        {
            Debug.Assert(nodes != null, "nodes != null");
            Debug.Assert((nodes.Left is HotkeyModifiableNode && nodes.Right is HotkeyModifiableNode) ||
                         (IsHotkeyActionChild(nodes.Left) && IsHotkeyActionChild(nodes.Right)),
                         "(nodes.Left is HotkeyModifiableNode && nodes.Right is HotkeyModifiableNode) || (IsHotkeyActionChild(nodes.Left) && IsHotkeyActionChild(nodes.Right)");

            HotkeyActionNode left;
            if (IsHotkeyActionChild(nodes.Left, out left))
            {
                // replacement of a child of a hotkey action node
                _modifications.AcceptChildReplacements(left, 0, nodes.Right);
                return true;
            }
            else
            {
                _modifications.AcceptValueModification(nodes);
            }
            return false;
        }

        /// <summary>
        /// An input-action child under an action node is removed by replacing index 0 with null.
        /// Anything else must be a list member; it is recorded as a deletion from the list node on
        /// the left side of its parent pair, which for hotkeys is the sentinel root.
        /// </summary>
        private void Delete(IDiffGenericNode nodeToDelete)
        {
            Debug.Assert(nodeToDelete != null, "nodeToDelete != null");
            HotkeyActionNode actionNode;
            if (IsHotkeyActionChild(nodeToDelete, out actionNode))
            {
                // removed optimization (3.3.1.0) : do not use CoreReplacePath but overwrite the action node each time
                _modifications.AcceptChildReplacements(actionNode, 0, null);
                return; // cannot proceed as deletion from list
            }
            IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");
            IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");
            _modifications.AcceptDeletionFromList(listNode, listMemberNode);   
        }

        /// <summary>
        /// Mirrors Delete. An action child is written as the new index 0 child, and a list member
        /// is recorded as an insertion into the list node on the left side of its parent pair.
        /// </summary>
        private void Insert(IDiffGenericNode nodeToInsert)
        {
            Debug.Assert(nodeToInsert != null, "nodeToInsert != null");
            HotkeyActionNode actionNode;
            if (IsHotkeyActionChild(nodeToInsert, out actionNode))
            {
                // removed optimization (3.3.1.0) : do not use CoreReplacePath but overwrite the action node each time
                _modifications.AcceptChildReplacements(actionNode, 0, nodeToInsert);
                return; // cannot proceed as insertion into list
            }
            IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");
            IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");
            _modifications.AcceptInsertionToList(listNode, listMemberNode);
        }
        #endregion
        #region - Utilities

        /// <summary>
        /// Needs Parent to have been set, so that ParentViewer can reach a viewer.
        /// </summary>
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(ParentViewer != null, "ParentViewer != null");
            return ParentViewer.GetParentNode(node);
        }

        /// <summary>
        /// Climbs the viewer's node pairs until either side holds a HotkeyDiffNode. For example, it
        /// goes from an access-right pair up through its settings pair to the hotkey pair. A start
        /// pair that already qualifies is returned unchanged.
        /// </summary>
        private IDiffGenericNodePair GetHotkeyNode(IDiffGenericNodePair current)
        {
            Debug.Assert(current != null, "current != null");
            while (!(current.Left is HotkeyDiffNode || current.Right is HotkeyDiffNode))
            {
                current = ParentViewer.GetParentNode(current);
                Debug.Assert(current != null, "current != null");
            }
            return current;
        }

        #endregion

        #region IHotkeysConfiguration Implementation

        /// <summary>
        /// The provider is dirty if the table has entries, the input-action provider is dirty, or
        /// at least one access-right block is accepted.
        /// </summary>
        public bool IsDirty() 
        { 
            return _modifications.IsDirty() || _inputActionDiffProvier.IsDirty() || _acceptedAccessRights.Count > 0;
        }
        
        /// <summary>
        /// With commit false the method returns at once; nothing is applied and nothing recorded is
        /// cleared here.
        /// </summary>
        public void Finish(IObject obj, bool commit)
        {
            if (!commit)
            {
                return;
            }

            AssignAccessRights(obj);

            _modifications.AssignModifications(obj);

            _inputActionDiffProvier.Finish(obj, commit);
        }

        /// <summary>
        /// For each accepted hotkey, looks up the hotkey with the same Id in obj's configuration.
        /// It then replaces that hotkey's access-right list with the rights of the recorded
        /// settings node's children, in that node's child order.
        /// </summary>
        private void AssignAccessRights(IObject obj)
        {
            IHotkeysConfiguration config = HotkeysConfig(obj);
            // _acceptedAccessRights is already unique because only one hotkey with a certain ID can be configured
            foreach (KeyValuePair<IHotkeyInput, HotkeySettingsNode> pair in _acceptedAccessRights)
            {
                // The cast requires the target hotkey to implement IHotkeyInput2.
                IHotkeyInput2 toModify = (IHotkeyInput2) config.GetHotkey(pair.Key.Id);
                Debug.Assert(toModify != null, "toModify != null");
                toModify.AccessRights = new List<IVisuAccessRightHotkeyInfo>();
                foreach (HotkeyAccessRightNode child in pair.Value.ChildNodes)
                {
                    toModify.AccessRights.Add(child.Rights);
                }
            }
        }

        /// <summary>
        /// Called by provider to tells who provides the hotkeys configuration.
        /// </summary>
        /// <param name="provider">Provider of hotkeys of objects.</param>
        public void Initialize(IHotkeysConfigurationProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            // The provider is stored before being forwarded, so both providers read configurations
            // from the same source.
            _hotkeysProvider = provider;
            _inputActionDiffProvier.Initialize(_hotkeysProvider);
        }

        #endregion 
       
        #region Internal Properties - used by tree nodes

        /// <summary>
        /// Gets the diff view.
        /// </summary>
        /// <value>The diff view.</value>
        internal IDiffGenericViewer ParentViewer
        {
            // Follows snippet providers' Parent links until a content provider is reached and
            // returns that provider's viewer. It returns null when the chain ends without one.
            get
            {
                IDiffGenericContentProviderBase parent = _parent;
                while (parent != null)
                {
                    if (parent as IDiffGenericContentProvider != null)
                    {
                        return ((IDiffGenericContentProvider) parent).ParentViewer;
                    }
                    if(parent as IDiffGenericSnippetProvider != null)
                    {
                        parent = ((IDiffGenericSnippetProvider)parent).Parent;
                    }
                }
                return null;
            }
        }

        internal IHotkeysConfigurationProvider HotkeysConfigProvider
        {
            get { return _hotkeysProvider; }
        }

        internal IDiffGenericSnippetProvider InputActionProvider 
        {
            get { return _inputActionDiffProvier; }
        }

        /// <summary>
        /// Delegates to the provider set by Initialize; GetTree and node value assignment use this
        /// to reach an object's configuration.
        /// </summary>
        internal IHotkeysConfiguration HotkeysConfig(IObject obj)
        {
            return _hotkeysProvider.GetHotkeysConfiguration(obj);
        }

        internal IDiffGenericModificationsTable ModificationsTable
        {
            get { return _modifications; }
        }
        #endregion
        #region Private decision making - which operation is possible / appropriate?
        
        /// <summary>
        /// Only whole hotkeys, or input-action children under an action node, can be inserted; any
        /// other node returns false.
        /// </summary>
        private bool CanInsert(IDiffGenericNode nodeRight)
        {
            Debug.Assert(nodeRight != null, "nodeRight != null");
            return nodeRight is HotkeyDiffNode || IsHotkeyActionChild(nodeRight);
        }

        private bool CanDelete(IDiffGenericNode nodeLeft)
        {
            Debug.Assert(nodeLeft != null, "nodeLeft != null");
            if (nodeLeft is HotkeyDiffNode)
            {
                return true;
            }
            return IsHotkeyActionChild(nodeLeft);
        }

        /// <summary>
        /// Value nodes must be the same concrete type, for example two HotkeyDiffNode nodes. An
        /// input-action child on the left under an action node is enough whatever the right side
        /// holds.
        /// </summary>
        private bool CanModify(IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight)
        {
            Debug.Assert(nodeLeft != null, "nodeLeft != null");
            Debug.Assert(nodeRight != null, "nodeRight != null");
            return (nodeLeft is HotkeyModifiableNode && nodeRight is HotkeyModifiableNode && nodeLeft.GetType() == nodeRight.GetType()) ||
                   (IsHotkeyActionChild(nodeLeft));
        }

        private bool IsHotkeyActionChild(IDiffGenericNode node)
        {
            HotkeyActionNode parent;
            return IsHotkeyActionChild(node, out parent);
        }

        /// <summary>
        /// Only IInputActionDiffGenericNode nodes qualify, and only when the left side of their
        /// parent pair is a HotkeyActionNode. That action node is returned through parent so
        /// callers can replace its child.
        /// </summary>
        private bool IsHotkeyActionChild(IDiffGenericNode node, out HotkeyActionNode parent)
        {
            Debug.Assert(node != null, "node != null");
            parent = null;

            if (!(node is IInputActionDiffGenericNode))
            {
                return false;
            }
            IDiffGenericNodePair parentNodes = GetParentNode(node);
            if (parentNodes != null && parentNodes.Left is HotkeyActionNode)
            {
                parent = (HotkeyActionNode) parentNodes.Left;
                return true;
            }
            return false;
        }

        #endregion
    }
}
