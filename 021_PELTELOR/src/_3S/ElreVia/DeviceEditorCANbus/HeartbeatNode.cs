/*
 * Presents one heartbeat property record as a tree-table row with three columns: enable flag, node
 * id and heartbeat time. A node built without a parent becomes a root. A node built with a parent
 * appends itself to that parent's child list, which ChildCount, GetChild and GetIndex read.
 * GetValue and SetValue read and edit the shared record in place, and SetValue reports each change
 * on a known column through the select model. IsEditable allows the enable column unless the
 * record is read-only, and the other columns only while the entry is enabled.
 */
#pragma warning disable

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using System;
    using System.Collections;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;


    class HeartbeatNode : ITreeTableNode
    {
        /// <summary>
        /// Child nodes in construction order. Only child constructors fill this list, so the
        /// indices used by GetIndex and GetChild follow that order.
        /// </summary>
        ArrayList _children = new ArrayList();
        HeartbeatProperties _node;
        HeartbeatSelectModel _model;
        HeartbeatNode _root;
        HeartbeatNode _parent;
        public const int COLUMN_ENABLE = 0;
        public const int COLUMN_NODEID = 1;
        public const int COLUMN_GUARDTIME = 2;
        /// <summary>
        /// Heartbeat time loaded when an entry is enabled while its time is 0. DefaultNodeID is
        /// loaded at the same moment and starts at 0 unless a caller sets it.
        /// </summary>
        int _iHeartBeatDefault = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
        int _iNodeIDDefault;

        public HeartbeatProperties ItemData
        {
            get
            {
                return _node;
            }
        }

        public int HeartBeatDefault
        {
            get { return _iHeartBeatDefault; }
            set { _iHeartBeatDefault = value; }
        }

        public int DefaultNodeID
        {
            get { return _iNodeIDDefault; }
            set { _iNodeIDDefault = value; }
        }

        public HeartbeatNode(HeartbeatProperties item, HeartbeatSelectModel model, HeartbeatNode parent)
        {
            if (parent == null)
            {
                //mit node ohne parent ist rootnode gemeint
                _root = this;
            }
            else
            {
                // The parent link is made only here, so a child must be created after its parent
                // and stays at the position it got.
                parent._children.Add(this);
            }

            _node = item;
            _model = model;
            _parent = parent;
        }

        public object GetValue(int nColumnIndex)
        {
            //Struktur, um Kommentare in IEC-Strings zu übersetzen
            ILanguageModelIDEConverter converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Replace);

            switch (nColumnIndex)
            {
                case COLUMN_ENABLE:
                    return _node.bEnabled;
                case COLUMN_NODEID:
                    // A disabled entry shows an empty cell for node id and time instead of its
                    // stored numbers.
                    if (_node.bEnabled == false)
                    {
                        return String.Empty;
                    }
                    // A stored id above 127, for example 130, is reset to 0 in the record itself,
                    // so reading this cell can change the data without raising a change event.
                    if (_node.usNodeID < 0 || _node.usNodeID > 127)
                    {//invalid
                        _node.usNodeID = 0x0;
                    }
                    return _node.usNodeID;

                case COLUMN_GUARDTIME:
                    if (_node.bEnabled ==false) return String.Empty;
                    return  _node.usHeartbeatTime;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            bool bChange = false;
            switch (nColumnIndex)
            {
                case COLUMN_ENABLE:
                    {
                        _node.bEnabled = (bool)value;
                        // Enabling an entry whose time is 0 loads both defaults. Disabling sets
                        // the time back to 0, so the next enable loads the defaults again and
                        // replaces any node id entered earlier.
                        if (_node.bEnabled == true && _node.usHeartbeatTime == 0x0)
                        {
                            _node.usHeartbeatTime = (ushort)_iHeartBeatDefault;
                            _node.usNodeID = (ushort)_iNodeIDDefault;
                        }
                        if (_node.bEnabled == false)
                        {
                            _node.usHeartbeatTime = 0;
                        }
                        bChange = true;
                        break;
                    }
                case COLUMN_NODEID:
                    {
                        // The unboxing cast needs a boxed ushort. Values above 127 are clamped, so
                        // 200 is stored as 127.
                        _node.usNodeID = (ushort)value;
                        if (_node.usNodeID < 0x0) _node.usNodeID = 0x0;
                        if (_node.usNodeID > 127) _node.usNodeID = 127;
                        bChange = true;
                        break;
                    }
                case COLUMN_GUARDTIME:
                    _node.usHeartbeatTime = (ushort)value;
                    bChange = true;
                    break;
            }

            // A column other than the three constants changes nothing and raises no event.
            if (bChange) _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }


        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the end gives null instead of an exception.
            if (nIndex < _children.Count) return (ITreeTableNode)_children[nIndex];
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            // A read-only record blocks every column, including the enable box.
            if (_node.bReadOnly == true)
                return false;

            if (nColumnIndex == COLUMN_ENABLE) return true;
            return (_node.bEnabled);
            
        } 

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
    }
}
