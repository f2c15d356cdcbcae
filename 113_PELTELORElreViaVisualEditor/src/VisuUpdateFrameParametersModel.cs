/*
 * Supplies the nodes of the frame parameters tree table. The abstract base implements
 * ITreeTableNode with three columns (icon and name, variable type, variable value) plus colouring,
 * and subclasses override NodeName, NodeImage, VariableType, VariableValue and NodeEditable to
 * fill them. Children are kept in an array that is rebuilt on each AddChild, and a null parent
 * marks a root whose position is looked up in the model's Sentinel. The visu node is such a root:
 * it creates one frame node per referencing element, drops frames that report nothing to do, and
 * can throw when none remain.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region NodeBase
    /// <summary>
    /// Represents the basic Visu, FrameRef, ChangeableVariable nodes.
    /// </summary>
    public abstract class UpdateFrameParametersNodeBase : ITreeTableNode, IColorableTreeTableViewNode
    {
        /// <summary>
        /// Column indices shared by GetValue, SetValue and IsEditable; IsEditable's range check of
        /// 0 to 2 matches these three.
        /// </summary>
        internal const int COLUMN_NODE       = 0;
        internal const int COLUMN_VARTYPE    = 1;
        internal const int COLUMN_VARVALUE   = 2;

        private UpdateFrameParametersNodeBase _parent;
        /// <summary>
        /// Null until the first AddChild. ChildCount and HasChildren treat null as empty, while
        /// GetChild, GetIndex and SwapChildren only assert that it is set.
        /// </summary>
        private UpdateFrameParametersNodeBase[] _children;
        private UpdateFrameParametersModel _model;

        //abstract members
        abstract internal string NodeName
        {
            get;
        }
        #region Construction and node properties
        /// <summary>
        /// A null parent makes this a root node; Index then asks the model's Sentinel for the
        /// node's position.
        /// </summary>
        protected UpdateFrameParametersNodeBase(UpdateFrameParametersModel model, UpdateFrameParametersNodeBase parent)
        {
            Debug.Assert(model != null);
            _model = model;
            _parent = parent;
            _children = null;
        }

        internal virtual string VariableType
        {
            get
            {
                return string.Empty;
            }
        }

        internal virtual Image NodeImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The default value is read-only: the getter returns an empty string and the setter
        /// ignores its input. Editable subclasses override it together with NodeEditable.
        /// </summary>
        internal virtual string VariableValue
        {
            get
            {
                return string.Empty;
            }

            set
            {
            }
        }

        internal virtual bool NodeEditable
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                if (_children == null)
                {
                    return 0;
                }
                return _children.Length;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            Debug.Assert(_children != null);
             // The index is not range-checked here, so an index outside the array throws from the
             // array access.
             return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            Debug.Assert(_children != null);
            // Returns -1 for nodes of any other type or nodes that are not among the children.
            if (node is UpdateFrameParametersNodeBase)
            {
                return Array.IndexOf<ITreeTableNode>(_children, node);
            }
            return -1;
        }

        /// <summary>
        /// Column 0 builds a new icon-and-label cell from NodeImage and NodeName on every call,
        /// columns 1 and 2 return strings, and any other column throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NODE:
                    {
                        IconLabelTreeTableViewCellData cellData = new IconLabelTreeTableViewCellData(NodeImage, NodeName);
                        return cellData;
                    }
                case COLUMN_VARTYPE:
                    return VariableType;
                case COLUMN_VARVALUE:
                    return VariableValue;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                if (_children == null)
                {
                    return false;
                }
                return _children.Length > 0;
            }
        }

        /// <summary>
        /// Only the value column can be editable, and only when NodeEditable is true; for example,
        /// IsEditable(1) returns false and IsEditable(3) throws.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex < 0 || nColumnIndex > 2)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
            return nColumnIndex == COLUMN_VARVALUE ? NodeEditable : false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// The value column checks in order for null, then a non-string, then a read-only node,
        /// before assigning through the VariableValue setter. The name and type columns always
        /// throw.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case COLUMN_VARVALUE:
                    {
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }
                        if (!(value is string))
                        {
                            throw new ArgumentException("value must be of type string.");
                        }
                        if (!NodeEditable)
                        {
                            throw new InvalidOperationException("This node is read-only");
                        }
                        VariableValue = (string)value;
                        break;
                    }
                case COLUMN_NODE:
                case COLUMN_VARTYPE:
                    throw new InvalidOperationException("This node is read-only.");
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Swaps the two entries in place; no change event is raised here.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Debug.Assert(_children != null);
            UpdateFrameParametersNodeBase tmp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = tmp;
        }

        #endregion

        /// <summary>
        /// Copies the current children into a list, appends the new node and stores a new array, so
        /// each add copies all existing children. The child's parent is not set here; it comes from
        /// the child's own constructor.
        /// </summary>
        internal void AddChild(UpdateFrameParametersNodeBase node)
        {
            Debug.Assert(node != null);
            List<UpdateFrameParametersNodeBase> helper = new List<UpdateFrameParametersNodeBase>();
            if (_children != null)
            {
                helper.AddRange(_children);
            }
            helper.Add(node);
            _children = helper.ToArray();
        }

        #region Helper methods

        protected UpdateFrameParametersModel Model
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Root nodes have no parent, so their position is looked up in the model's Sentinel
        /// instead of a parent's child array.
        /// </summary>
        private int Index
        {
            get
            {
                if (_parent == null)
                {
                    return Model.Sentinel.GetIndex(this);                    
                }
                else
                {
                    return _parent.GetIndex(this);
                }
            }
        }

        /// <summary>
        /// Reports this node with its parent and position to the model's RaiseChanged, so the tree
        /// can refresh the row after a value changes.
        /// </summary>
        protected void RaiseValueChanged()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(_parent, Index, this));
        }


        #region IColorableTreeTableViewNode Members

        /// <summary>
        /// Default colours are white on black; subclasses may override them.
        /// </summary>
        public virtual Color BackColor
        {
            get
            {
                return Color.White;
            }
        }

        public virtual Color ForeColor
        {
            get
            {
                return Color.Black;
            }
        }

        #endregion

        #endregion
    }
    #endregion

    #region VisuNode
    /// <summary>
    /// Represents a visualization node in the UpdateFrameParameters dialog.
    /// </summary>
    public class UpdateFrameParametersVisuNode : UpdateFrameParametersNodeBase
    {
        private IMetaObject _moVisu;
        private Guid[] _referencingElemIds;

        /// <summary>
        /// Creates a new <see cref="UpdateFrameParametersVisuNode">UpdateFrameParametersVisuNode</see>.
        /// </summary>
        /// <param name="model">The model the node belongs to.</param>
        /// <param name="moVis">The <see cref="IMetaObject">meta-object</see> the node refers to .</param>
        /// <param name="refElemIds">The identifications of the elements in the meta-object that reference another visu.</param>
        public UpdateFrameParametersVisuNode(UpdateFrameParametersModel model, IMetaObject moVis, Guid[] refElemIds)
            : base(model, null) //Visunode is root node
        {
            if (moVis == null)
                throw new ArgumentNullException("moVis");
            if (!(moVis.Object is IVisualObject))
                throw new ArgumentException("moVis");
            // An empty id array is rejected, so every visu node starts with at least one element
            // that references another visu.
            if (refElemIds == null)
                throw new ArgumentNullException("refElemIndices");
            if (refElemIds.Length == 0)
                throw new ArgumentException("Useless visualizationnode must not be added", "refElemIndices");

            _moVisu = moVis;
            _referencingElemIds = refElemIds;
            FillChildren();
        }

        internal override string NodeName
        {
            get
            {
                // The full name is looked up through the object manager on every read rather than
                // cached.
                return SystemInstances.ObjectMgr.GetFullName(_moVisu.ProjectHandle, _moVisu.ObjectGuid);
            }
        }

        internal override Image NodeImage
        {
            get
            {
                return UpdateFrameImages.VisuImage;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _moVisu.ProjectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _moVisu.ObjectGuid;
            }
        }

        /// <summary>
        /// Fills the children structure of the node.
        /// </summary>
        private void FillChildren()
        {
            // Maps each element's identification to the element; Dictionary.Add throws if two
            // elements share an identification.
            Dictionary<Guid, IVisualElem> identToVisElemDict = new Dictionary<Guid, IVisualElem>();
            foreach (IVisualElem ve in Utilities.GetElementListFlatIfPossible((IVisualObject)_moVisu.Object))
            {
                identToVisElemDict.Add(ve.Identification, ve);
            }

            IVisualElem elemFrame;
            foreach (Guid referId in _referencingElemIds)
            {
                // The indexer throws KeyNotFoundException if a referencing id is not among the
                // visu's elements.
                elemFrame = identToVisElemDict[referId];
                try
                {
                    // A frame node whose constructor throws
                    // UpdateFrameParametersNothingToDoException is simply not added.
                    AddChild(new UpdateFrameParametersFrameNode(Model, this, elemFrame));
                }
                catch (UpdateFrameParametersNothingToDoException)
                {
                }
            }
            // With the flag on, a visu whose frames were all skipped throws, for example 2 ids
            // that both have nothing to do. With the flag off, the node stays with zero children.
            if ((Model.ThrowNothingTodoException && ChildCount == 0))
            {
                throw new UpdateFrameParametersNothingToDoException();
            }
        }
    }
    #endregion
}
