using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    //! <summary>
    //! Class that defines the Node objects used in the tree of the CIPParameterSelection.  
    //! </summary>
    class ParamSelectNode : ITreeTableNode
    {

        /// <summary>
        /// The group constructor leaves _node null and the parameter constructor leaves _group
        /// null. IsParamGroup and IsParameter test these two fields.
        /// </summary>
        private CIPParameterGroup _group;
        private CIPParameter _node;
        private ParamSelectModel _model;
        private ParamSelectNode _root;
        private ParamSelectNode _parent;

        // constants for each column of a tree's node
        private const int COLUMN_NAME = 0;
        /// <summary>
        /// These must match the order in which ParamSelectModel adds its columns.
        /// </summary>
        private const int COLUMN_CLASS = 1;
        private const int COLUMN_INSTANCE = 2;
        private const int COLUMN_ATTRIBUTE = 3;
        private const int COLUMN_TYPE = 4;
        private const int COLUMN_DEFAULT = 5;
        private const int COLUMN_MINIMUM = 6;
        private const int COLUMN_MAXIMUM = 7;

        //! <summary>
        //! Returns the selected CIPParameter object/node.
        //! </summary>
        public CIPParameter ParamData
        {
            get
            {
                return _node;
            }
            // GetValue tests _group first, so setting a parameter on a group node does not change
            // what the row shows.
            set
            {
                _node = value;
            }
        }

        //! <summary>
        //! Returns selected CIPParameterGroup object/node.
        //! </summary>
        public CIPParameterGroup GroupData
        {
            get
            {
                return _group;
            }
        }

        //! <summary>
        //! Returns true if the node represents a CIPParameterGroup.
        //! </summary>
        public bool IsParamGroup
        {
            get
            {
                return (_group != null);
            }
        }

        //! <summary>
        //! Returns true if the node represents a CIPParameter.
        //! </summary>
        public bool IsParameter
        {
            get
            {
                return (_node != null);
            }
        }

        /// <summary>
        /// Filled only by the parameter constructor when a parent is given. The order of insertion
        /// is the order in which children are listed.
        /// </summary>
        private ArrayList _children = new ArrayList();

        //! <summary>
        //! Class enables accessing data for each column in a node and deciding whether a node is
        //! a parameter or a parameter group. A node can either be a group or parameter but not both.
        //! </summary>
        //! <param name="item">CIPParameter</param>
        //! <param name="model">ParamSelectModel</param>
        //! <param name="parent">ParamSelectNode</param>
        public ParamSelectNode(CIPParameter item, ParamSelectModel model, ParamSelectNode parent)
        {

            // A node without a parent is its own root. A node with a parent adds itself to that
            // parent's children during construction, so callers must not add it again.
            if (parent == null)
            {
                _root = this;
            }
            else
            {
                parent._children.Add(this);
            }

            _group = null;
            _node = item;
            _model = model;
            _parent = parent;
        }

        //! <summary>
        //! Class enables accessing data for each column in a node and deciding whether a node is
        //! a parameter or a parameter group. A node can either be a group or parameter but not both.
        //! </summary>
        //! <param name="item">CIPParameterGroup</param>
        //! <param name="model">ParamselectModel</param>
        public ParamSelectNode(CIPParameterGroup item, ParamSelectModel model)
        {
            // Group nodes are always roots. Their children are attached through the parameter
            // constructor.
            _root = this;
            _group = item;
            _model = model;
            _node = null;
        }

        //! <summary>
        //! Returns the value of each column in a node. 
        //! </summary>
        //! <param name="nColumnIndex">Column number of a node</param>
        //! <returns>Value of the selected node in its column</returns>
        public object GetValue(int nColumnIndex)
        {
            // Group rows show only their name. Every other index returns an empty string instead
            // of throwing, including indices outside 0..7.
            if (_group != null)
            {
                switch (nColumnIndex)
                {
                    case COLUMN_NAME:
                        return _group.stGroupName;
                    default:
                        return "";
                }
            }

            // The link path is read before the switch. Every parameter column, Name included,
            // therefore needs GetCIPObjects to return at least one object. Class, instance and
            // attribute come from the first one only.
            CIPObject[] cors = _node.LinkPath.GetCIPObjects();

            switch (nColumnIndex)
            {
                case COLUMN_CLASS:
                    return cors[0].usClass.ToString();
                case COLUMN_INSTANCE:
                    return cors[0].uiInstance.ToString();
                case COLUMN_ATTRIBUTE:
                    return cors[0].usAttribute.ToString();
                case COLUMN_NAME:
                    return _node.stParameterName;
                case COLUMN_TYPE:
                    return _node.stDatatype;
                case COLUMN_DEFAULT:
                    return _node.stDefault;
                case COLUMN_MINIMUM:
                    return _node.stMinimum;
                case COLUMN_MAXIMUM:
                    return _node.stMaximum;
                default:                    
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        //! <summary>
        //! Returns true if the node has children and false if it hasn't. 
        //! Used for parameter groups to check for many levels of 
        //! parameters/subsets.
        //! </summary>
        public bool HasChildren { get { return (ChildCount > 0) ; } }        
        
        //! <summary>
        //! Returns the number of child nodes of parent in the node hierarchy. Used for
        //! parameter groups to check for many levels of parameters/subsets.
        //! </summary>
        public int ChildCount { get { return _children.Count; } }
        
        //! <summary>
        //! Allows setting value of each cell/node in every column. Read only 
        //! as the cells/nodes are not editable.
        //! </summary>
        //! <param name="nColumnIndex">Column number of a node</param>
        //! <param name="value">Value of a node</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Every column is read-only. IsEditable returns false for all of them, which matches
            // this.
            throw new InvalidOperationException("This cell is read-only.");
        }

        //! <summary>
        //! Returns the index of the specified tree node inside the parent's child list. Used for
        //! parameter groups to check for many levels of parameters/subsets.
        //! </summary>
        //! <param name="node">Tree node</param>
        //! <returns>Index of tree node</returns>      
        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not a direct child.
            return _children.IndexOf(node);
        }
        
        //! <summary>
        //! Method of the interface ITreeTableNode. Does nothing, since the
        //! child nodes can't be reordered.
        //! </summary>
        //! <param name="nIndex1">integer</param>
        //! <param name="nIndex2">integer</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        //! <summary>
        //! Returns the n-th child node from the specified node´s child nodes list. Used for
        //! parameter groups to check for many levels of parameters/subsets.
        //! </summary>
        //! <param name="nIndex">Integer</param>
        //! <returns>Node</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the count yields null. A negative index throws from ArrayList.
            if (nIndex < _children.Count)
            {
                return (ITreeTableNode)_children[nIndex];
            }
            return null;

        }

        //! <summary>
        //! Returns true if the value of the cell/node in that specified column
        //! can be edited/changed. Always false, since the Param Selection window is
        //! just to provide the user with what parameters and subsets are available
        //! for the selected device.
        //! </summary>
        //! <param name="nColumnIndex">Column number of the node</param>
        //! <returns>Boolean</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        //! <summary>
        //! Returns the parent node of the node in a hierarchy. Not used here.
        //! </summary>       
        public ITreeTableNode Parent
        {
            get
            {
                // Always null, including for parameter nodes created under a group.
                return null;
            }
        }

        
    }
}
