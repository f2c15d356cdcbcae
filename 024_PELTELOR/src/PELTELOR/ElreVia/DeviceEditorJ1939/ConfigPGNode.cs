/*
 * Adapts a ConfigParameterGroup to a root row of the tree table, with one ConfigSignalNode child
 * per signal in its SignalList. GetValue formats the group's fields per column, and SetValue
 * writes only the enable flag back into the group before notifying the owning ConfigPGSelectModel.
 * UpdateChildNodes rebuilds the children while keeping the nodes of signals that are still
 * present. SwapChildren reorders the signal list and the child list together so both stay
 * index-aligned.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    //PG node in TreeTable
    class ConfigPGNode : ITreeTableNode
    {
        private ConfigParameterGroup _node;
        private ConfigPGSelectModel _model;
        /// <summary>
        /// Kept in the same order as _node.SignalList; GetIndex, GetChild and SwapChildren rely on
        /// that alignment.
        /// </summary>
        private List<ConfigSignalNode> _children = new List<ConfigSignalNode>();

        public const int ENABLE_ID = 0;
        public const int COLUMN_ID = 1;
        public const int COLUMN_NAME = 2;
        public const int COLUMN_LENGTH = 3;
        public const int COLUMN_TYPE = 4;

        public ConfigPGNode(ConfigParameterGroup item, ConfigPGSelectModel model)
        {
            _node = item;
            _model = model;
            // Children must exist before the view first asks for ChildCount or GetChild.
            UpdateChildNodes();
        }

        public ConfigParameterGroup ItemData
        {
            get
            {
                return _node;
            }
        }

        public void UpdateChildNodes()
        {
            // reuse the nodes of signals that already have one
            Dictionary<ConfigSignal, ConfigSignalNode> existingNodes = new Dictionary<ConfigSignal, ConfigSignalNode>();
            foreach (ConfigSignalNode child in _children)
            {
                // Add throws on a repeated key, so each signal may appear only once among the
                // children.
                existingNodes.Add(child.ItemData, child);
            }

            // Nodes of signals no longer in SignalList are dropped here, and new signals get fresh
            // nodes below.
            _children.Clear();
            foreach (ConfigSignal signal in _node.SignalList)
            {
                ConfigSignalNode signalNode = null;
                if (!existingNodes.TryGetValue(signal, out signalNode))
                {
                    signalNode = new ConfigSignalNode(this, signal);
                }
                _children.Add(signalNode);
            }
        }

        #region Interface ITreeTableNode

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ENABLE_ID:
                    // A read-only view gets the disabled check states, and
                    // MySeveralCheckStatesEditor.AcceptEdit returns null for those.
                    if (_model.View.ReadOnly)
                        return _node.bEnabled ? SeveralCheckedStates.CheckedDisabled : SeveralCheckedStates.UncheckedDisabled;
                    return _node.bEnabled ? SeveralCheckedStates.Checked : SeveralCheckedStates.Unchecked;
                case COLUMN_ID:
                    return _node.uiPGN.ToString();
                case COLUMN_NAME:
                    return _node.sName;
                case COLUMN_LENGTH:
                    // For example, a usLength of 8 is shown as "8 Bytes".
                    return _node.usLength.ToString() + " Bytes";
                case COLUMN_TYPE:
                    // Any PGType other than the enum's default value is shown as peer-to-peer.
                    if (_node.Type != default(DAOLayer.ParameterGroup.PGType))
                        return Strings.Peer2Peer;
                    return Strings.Broadcast;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == ENABLE_ID)
            {
                // Any state other than Checked, the disabled ones included, clears the flag; a
                // value that is not a SeveralCheckedStates makes the cast throw.
                _node.bEnabled = (SeveralCheckedStates)value == SeveralCheckedStates.Checked;
            }
            // The change event fires for every column, including those whose value is not written.
            _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (!(node is ConfigSignalNode))
                return -1;
            // IndexOf returns -1 for a signal node that belongs to another PG.
            return _children.IndexOf(node as ConfigSignalNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Both indexes must be valid for SignalList and _children, which match as long as
            // SignalList has not changed since the last UpdateChildNodes.
            ConfigSignal signal = ItemData.SignalList[nIndex1];
            ItemData.SignalList[nIndex1] = ItemData.SignalList[nIndex2];
            ItemData.SignalList[nIndex2] = signal;

            ConfigSignalNode signalNode = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = signalNode;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the end gives null; a negative index goes to the list indexer.
            if (nIndex < _children.Count)
                return _children[nIndex];
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == ENABLE_ID;
        }

        public ITreeTableNode Parent
        {
            // PG nodes are the roots of the table, so they have no parent.
            get { return null; }
        }

        #endregion
    }
}
