/*
 * Defines the hotkey diff tree nodes and how list changes reach a configuration. A sentinel root
 * holds one HotkeyDiffNode per hotkey. Each hotkey node holds settings groups for modifiers, key
 * direction and, when available, element id, followed by an action node and an access-rights
 * group. When the generic list algorithm applies insertions and deletions, the sentinel's nested
 * adapter maps original members to the object's hotkeys by Id and rebuilds the configuration's
 * hotkey list. Value nodes write changes to the hotkey with the same Id in the target object's
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    #region Sentinel Node

    /// <summary>
    /// Root of each hotkey tree and the list node for hotkey insertions and deletions.
    /// </summary>
    sealed class SentinelDiffNode: DiffNodeBase, IDiffGenericListNode
    {
        internal SentinelDiffNode(HotkeysDiffContentProvider provider) : base(provider)
        {
        }
        /// <summary>
        /// Never equal to any node, including another sentinel.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        /// <summary>
        /// Throws, so a sentinel can neither be displayed nor sorted by SortChildrenByString.
        /// </summary>
        public override string GetString()
        {
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }

        /// <summary>
        /// Connects the list modification algorithm to one object's hotkey configuration.
        /// </summary>
        private class HotkeyListModificationAdapter : IDiffGenericListModificationAdapter
        {
            private readonly IHotkeysConfiguration _config;
            internal HotkeyListModificationAdapter(IHotkeysConfiguration config)
            {
                Debug.Assert(config != null, "config != null");
                _config = config;
            }

            /// <summary>
            /// Maps an original member to the hotkey in this configuration with the same Id, not to
            /// the node's own hotkey object.
            /// </summary>
            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                if (listMember == null)
                {
                    throw new ArgumentNullException("listMember");
                }
                HotkeyDiffNode hkNode = listMember as HotkeyDiffNode;
                Debug.Assert(hkNode != null, "hkNode != null");
                Debug.Assert(hkNode.Hotkey != null, "hkNode.Hotkey != null");
                IHotkeyInput res = _config.GetHotkey(hkNode.Hotkey.Id);
                Debug.Assert(res != null, "hk != null");
                return res;
            }

            /// <summary>
            /// Empties the configuration first, then re-adds hotkeys in the order of resultingList.
            /// For example, a result of [kept A, new B] leaves exactly A then B configured.
            /// </summary>
            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                while (_config.ConfiguredHotkeys.Count > 0)
                {
                    _config.RemoveHotkeyAt(0);
                }
                foreach (IDiffGenericListModificationAssignmentBase op in resultingList)
                {
                    IDiffGenericListModificationAssignmentValue assignV = op as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember assignListMember =
                        op as IDiffGenericListModificationAssignmentListMember;
                    // if required: add IDiffGenericListModificationAssignmentNew interface and corresponding listener
                    if (assignV != null)
                    {
                        // Currently we are only able to insert objects that have been configured in the hotkey manager
                        // Setter calls RegisterLocation which registers the generator type
                        // This is not possible for hotkeys due to invalid registration location
                        // See VisuObjectDiffContentProvider.AddVariable for how we work around struct content and
                        // registration objects for reference
                        IHotkeyInput input = assignV.Value as IHotkeyInput;
                        Debug.Assert(input != null, "hk != null");
                        _config.AddHotkeyInput(input);
                    }
                    else if (assignListMember != null)
                    {
                        // An existing member re-adds the hotkey object its node was built from.
                        HotkeyDiffNode hkNode = assignListMember.ListMember as HotkeyDiffNode;
                        Debug.Assert(hkNode != null, "hkNode != null");
                        _config.AddHotkeyInput(hkNode.Hotkey);
                    }
                    else
                    {
                        Debug.Fail("Not yet implemented assignment type in IDiffGenericListModificationAdapter.AssignListContent");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the changes to obj's configuration through a new adapter and the algorithm
        /// created by GUID, with this node passed as the list.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj,
                                            IEnumerable<IDiffGenericListMemberNode> insertions,
                                            IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            HotkeyListModificationAdapter adapter = new HotkeyListModificationAdapter(_provider.HotkeysConfig(obj));

            IDiffGenericListModificationAlgorithm alg = Common.CreateInstance<IDiffGenericListModificationAlgorithm>(Guids.DiffListModificationAlgorithm);
            alg.ExecuteListModifications(adapter, this, insertions, deletions);
        }
    }
    #endregion
    #region Other Nodes

    abstract class HotkeyRelatedDiffNode: DiffNodeBase
    {
        /// <summary>
        /// The hotkey from the configuration the tree was built from. Writes go to a hotkey looked
        /// up by its Id instead.
        /// </summary>
        protected IHotkeyInput _hotkey;
        protected HotkeyRelatedDiffNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey) : base(provider)
        {
            Debug.Assert(hotkey != null, "hotkey != null");
            _hotkey = hotkey;
        }
    }

    abstract class HotkeyModifiableNode : HotkeyRelatedDiffNode, IDiffGenericNodeWithSimpleValue
    {
        internal HotkeyModifiableNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
        }

        public abstract object Value
        {
            get;
        }

        protected abstract void AssignValue(IHotkeyInput hotkey, object value);

        /// <summary>
        /// Finds the hotkey with the same Id in modifiableObject's configuration and hands it to
        /// the subclass override, so the hotkey the tree was built from is not written.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            IHotkeysConfiguration config = _provider.HotkeysConfig(modifiableObject);
            IHotkeyInput toAssign = config.GetHotkey(_hotkey.Id);
            Debug.Assert(toAssign != null, "hotkey != null");
            AssignValue(toAssign, value);
        }
    }

    #region HotkeyNodes (main element)

    sealed class HotkeyDiffNode: HotkeyModifiableNode, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Starts at -1; this class only stores it.
        /// </summary>
        private int _virtualIndex = -1;
        /// <summary>
        /// Child order is modifiers group, key direction group, element id group (only when the
        /// configuration provider has an element provider), action node, then access-rights group.
        /// </summary>
        internal HotkeyDiffNode(HotkeysDiffContentProvider provider, IObject obj, IHotkeyInput hotkey)
            : base(provider, hotkey)
        {
            AddCategorizedNode(HotkeysStrings.Modifiers, new HotkeyModifiersNode(provider, hotkey));
            AddCategorizedNode(HotkeysStrings.KeyDirection, new HotkeyUpDownNode(provider, hotkey));
            if (_provider.HotkeysConfigProvider.ElementProvider != null)
            {
                AddCategorizedNode(HotkeysStrings.ElementId_Name, new HotkeyElementIdNode(provider, hotkey));
            }
            AddChild(new HotkeyActionNode(provider, _hotkey, obj));
            AddAccessRightsChildren(provider, hotkey);
        }

        private void AddAccessRightsChildren(HotkeysDiffContentProvider provider, IHotkeyInput hotkey)
        {
            Debug.Assert(provider != null, "provider != null");
            Debug.Assert(hotkey != null, "hotkey != null");
            // modify this code parts for insertion / deletion of new elements
            HotkeySettingsNode addObjectsNode = new HotkeySettingsNode(provider, HotkeysStrings.AccessRights_Name);
            AddChild(addObjectsNode);
            // A hotkey that does not implement IHotkeyInput2, or whose rights are null, gets an
            // empty access-rights group.
            IHotkeyInput2 hk2 = hotkey as IHotkeyInput2;
            List<IVisuAccessRightHotkeyInfo> accessRights = hk2 != null ? hk2.AccessRights : null; 
            if (accessRights != null)
            {
                foreach (IVisuAccessRightHotkeyInfo remove in accessRights)
                {
                    addObjectsNode.AddChild(new HotkeyAccessRightNode(provider, hk2, remove));
                }
                // Rights are sorted by display text, so their order does not depend on the stored
                // order.
                addObjectsNode.SortChildrenByString();
            }
        }

        internal IHotkeyInput Hotkey
        {
            get { return _hotkey; }
        }

        public override Icon Icon
        {
            get { return Icons.Hotkey; }
        }

        /// <summary>
        /// Two hotkey nodes match when their canonical key names are equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            HotkeyDiffNode other = other_ as HotkeyDiffNode;
            if (other == null)
            {
                return false;
            }
            return GetString() == other.GetString();
        }

        public override string GetString()
        {
            return _hotkey.Hotkey.CanonicalKeyName;
        }

        private void AddCategorizedNode(string category, HotkeyRelatedDiffNode nodeContent)
        {
            Debug.Assert(category != null, "category != null");
            Debug.Assert(nodeContent != null, "nodeContent != null");
            HotkeySettingsNode node = new HotkeySettingsNode(_provider, category);
            node.AddChild(nodeContent);
            AddChild(node);
        }

        public override object Value
        {
            get { return _hotkey.Hotkey.CanonicalKeyName; }
        }

        /// <summary>
        /// Sets the canonical key name on the looked-up hotkey; value must be a string.
        /// </summary>
        protected override void AssignValue(IHotkeyInput hotkey, object value)
        {
            hotkey.Hotkey.CanonicalKeyName = (string)value;
        }

        public int VirtualIndex
        {
            get { return _virtualIndex; }
            set { _virtualIndex = value; }
        }
    }
    #endregion
    #region Other nodes
    /// <summary>
    /// Grouping node labelled with a category text; it holds no value of its own.
    /// </summary>
    sealed class HotkeySettingsNode : DiffNodeBase
    {
        private string _text;

        internal HotkeySettingsNode(HotkeysDiffContentProvider provider, string text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");
            _text = text;
        }

        /// <summary>
        /// Equal only to another settings node with the same text, so groups pair up by label.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return  other != null && 
                    GetType() == other.GetType() && 
                    ((HotkeySettingsNode)other)._text == _text;
        }
        public override string GetString()
        {
            return _text;
        }
    }

    #endregion
    #endregion
}
