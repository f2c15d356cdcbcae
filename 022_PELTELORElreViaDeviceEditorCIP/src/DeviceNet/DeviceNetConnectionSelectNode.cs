using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    /// <summary>
    /// Defines a node to fill with connection data
    /// </summary>
    public class DeviceNetConnectionSelectNode : ITreeTableNode
    {
        /// <summary>
        /// the CIP connection selection model
        /// </summary>
        private DeviceNetConnectionSelectModel _model;
        /// <summary>
        /// holds the connection data
        /// </summary>
        private DeviceNetConnection _node;
        /// <summary>
        /// holds the input or output data
        /// </summary>
        private DeviceNetIOEntry _IOEntry;
        /// <summary>
        /// marks the root of this node (if we are the root, this points to ourself)
        /// </summary>
        private DeviceNetConnectionSelectNode _root;
        /// <summary>
        /// marks my parent (if we are the root, this is null)
        /// </summary>
        private DeviceNetConnectionSelectNode _parent;
        /// <summary>
        /// holds the children of this node
        /// </summary>
        private ArrayList _children;

        /// <summary>
        /// defines the message type column index
        /// </summary>
        const int COLUMN_MESSAGETYPE = 0;
        /// <summary>
        /// defines the size column index
        /// </summary>
        const int COLUMN_SIZE = 1;
        /// <summary>
        /// defines the data columns index
        /// </summary>
        const int COLUMN_DATA = 2;

        /// <summary>
        /// Gets or sets the item data
        /// </summary>
        public object ItemData
        {
            get
            {
                // Root nodes hold a connection and child nodes hold an IO entry, so ItemData
                // returns a different type depending on depth.
                if (_parent == null)
                {
                    return _node;
                }
                return _IOEntry;
            }
            set
            {
                if (_parent == null)
                {
                    // The cast throws if the value does not match the node's level.
                    _node = (DeviceNetConnection)value;
                }
                else
                {
                    _IOEntry = (DeviceNetIOEntry)value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the DeviceNetConnectionSelectNode class. Use this constructor
        /// to create a new node
        /// </summary>
        /// <param name="item">the connection object</param>
        /// <param name="model">the eds file connection model</param>
        public DeviceNetConnectionSelectNode(DeviceNetConnection item, DeviceNetConnectionSelectModel model)
        {
            _root = this;
            _node = item;
            _model = model;
            // A connection has at most two children: input, then output or the strobed output bit.
            _children = new ArrayList(2); // remember max two nodes
            // create input node (if enabled)
            if ((item.InputObject != null) && (item.bInputEnabled))
                new DeviceNetConnectionSelectNode(item.InputObject, this, _model);

            // create output node (if enabled)
            if ((item.OutputObject != null) && (item.bOutputEnabled))
                new DeviceNetConnectionSelectNode(item.OutputObject, this, _model);
            else if (item.Type == DeviceNetConnection.ConnectionType.STROBED && item.bUseOutputBit)
            {
                // Stands in for the output on strobed connections with no enabled output object;
                // its size shows as "1 Bit" and its name as "Output Bit".
                DeviceNetIOEntry outputBit = new DeviceNetIOEntry();
                outputBit.stName = "Output Bit";
                new DeviceNetConnectionSelectNode(outputBit, this, _model);
            }
        }

        /// <summary>
        /// Initializes a new instance of the DeviceNetConnectionSelectNode class. Use this constructor
        /// to create a new node
        /// </summary>
        /// <param name="parent">the parent of this node</param>
        /// <param name="item">the IO entry this node shall represent</param>
        public DeviceNetConnectionSelectNode(DeviceNetIOEntry item, DeviceNetConnectionSelectNode parent, DeviceNetConnectionSelectModel model)
        {
            _IOEntry = item;
            _parent = parent;
            _model = model;
            // Children get no _children list, so their ChildCount is 0 and GetIndex returns -1.
            _parent._children.Add(this);
        }

        #region ITreeTableNode Members

        /// <summary>
        /// returns the number of children for this node.
        /// </summary>
        public int ChildCount
        {
            get
            {
                if (_children != null)
                    return _children.Count;
                return 0;
            }
        }

        /// <summary>
        /// gives back this node's nChild.
        /// </summary>
        /// <param name="nIndex">child index</param>
        /// <returns>The child or null if this node has none</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Negative indices are not checked and throw from the list.
            if ((_children != null) && (nIndex < _children.Count))
                return (ITreeTableNode)_children[nIndex];
            else
                return null;
        }

        /// <summary>
        /// gives back the index of the given child node.
        /// </summary>
        /// <param name="node">the child node</param>
        /// <returns>The index of the child or -1 if it is not a child of this node</returns>
        public int GetIndex(ITreeTableNode node)
        {
            if (_children != null)
                return _children.IndexOf(node);
            return -1;
        }

        /// <summary>
        /// gives back the value for this node for the given column
        /// </summary>
        /// <param name="nColumnIndex">The index of this node's column</param>
        /// <returns>the value of the column</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_MESSAGETYPE:
                    // Header text, e.g. "2. Polled (RPI: 75ms)" for the second connection with
                    // numbering on.
                    if ((_parent == null) && (_node != null))
                    {
                        string retVal = string.Empty;
                        if (_model.ShowConnectionNumber)
                            // +1 to display the number, not the index ...
                            retVal = (_model.Sentinel.GetIndex(this) + 1).ToString() + ". ";
                        retVal += _node.ToString();
                        retVal += " (RPI: " + _node.uiRPI.ToString() + "ms)";
                        return retVal;
                    }
                    else if ((_parent != null) && (_IOEntry != null))
                    {
                        int index = _parent.GetIndex(this);
                        // The first child is the input when input is enabled; with input off the
                        // output moves to index 0.
                        if (index == 0)
                        {
                            if (((DeviceNetConnection)_parent.ItemData).bInputEnabled)
                            {
                                return Strings.Input;
                            }
                            else
                            {
                                return Strings.Output;
                            }
                        }
                        else if (index == 1)
                        {
                            return Strings.Output;
                        }
                        return string.Empty;
                    }
                    return string.Empty;
                case COLUMN_SIZE:
                    if (_parent == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // The second child of a strobed connection using the output bit is the bit
                        // placeholder, shown with a fixed size. With input off that placeholder
                        // sits at index 0 and shows "0 Bytes".
                        if (_parent.GetIndex(this) == 1 &&
                            _parent._node.Type == DeviceNetConnection.ConnectionType.STROBED &&
                            _parent._node.bUseOutputBit)
                        {
                            return "1 Bit";
                        }
                        else
                            return _IOEntry.uiSize.ToString() + " Bytes";
                    }
                case COLUMN_DATA:
                    if (_parent == null)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return _IOEntry.stName.ToString();
                    }
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// gives back wether the node contains sub nodes
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return (_children != null) && (_children.Count > 0);
            }
        }


        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }


        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// sets the value of a column
        /// </summary>
        /// <param name="nColumnIndex">the index for the column to be set</param>
        /// <param name="value">the new value</param>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// gives back this node's parent
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        #endregion
    }
}
