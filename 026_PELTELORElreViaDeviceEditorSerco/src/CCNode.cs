/*
 * Presents cross-communication entries as a two-level tree in a tree-table view and colors their
 * cells by validity. A root CCNode wraps a CrossCommunication and shows its producer in columns
 * 0–2 and its first consumer in columns 3–5. A child CCNode wraps a CCSetting and fills only the
 * consumer columns. Passing a parent to the child constructor appends the child to that parent's
 * list, so creation order sets display order. The renderer reads each node's ReadOnly and validity
 * flags to pick a text brush, while the nodes refuse every edit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel.Design;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal class MyCCLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public MyCCLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        { 
        }

        /// <summary>
        /// Columns below COLUMN_CONSUMER_NAME are producer cells and turn red when the producer is
        /// invalid; columns from it upward are consumer cells and turn red when the consumer is
        /// invalid. Read-only rows get a lightened red, or a lightened view fore color when valid.
        /// For example, column 4 on a read-only node with an invalid consumer gets the light red
        /// brush. Rows whose model node is not a CCNode use the base brush. A new brush is built on
        /// every call.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            CCNode cCNode;
            cCNode = node.View.GetModelNode(node) as CCNode;
            // The producer test runs first and applies only to producer columns, so a node with
            // both flags invalid still turns red in every column.
            if (cCNode != null && !cCNode.CCProducerValid && nColumnIndex < CCNode.COLUMN_CONSUMER_NAME)
            {
                if (cCNode.ReadOnly)
                {
                    return new SolidBrush(System.Windows.Forms.ControlPaint.LightLight(Color.Red));
                }
                return new SolidBrush(Color.Red);
            }
            else if (cCNode != null && !cCNode.CCConsumerValid && nColumnIndex >= CCNode.COLUMN_CONSUMER_NAME)
            {
                if (cCNode.ReadOnly)
                {
                    return new SolidBrush(System.Windows.Forms.ControlPaint.LightLight(Color.Red));
                }
                return new SolidBrush(Color.Red);
            }
            else if (cCNode != null && cCNode.ReadOnly)
            {
                return new SolidBrush(System.Windows.Forms.ControlPaint.LightLight(node.View.ForeColor));
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// One shared renderer instance, created with path ellipses turned off.
        /// </summary>
        static public ITreeTableViewRenderer  NormalString
        {
	        get 
	        { 
		        return s_normalString;
	        }
        }

        static private ITreeTableViewRenderer  s_normalString = 
            new MyCCLabelTreeTableViewRenderer(false);
    }

    internal class CCNode : ITreeTableNode
    {
        /// <summary>
        /// Consumer columns start at 3, and the renderer uses this value as the boundary between
        /// producer and consumer cells.
        /// </summary>
        public const int COLUMN_CONSUMER_NAME = 3;  
        public const int COLUMN_CONSUMER_IDN = 4;   
        public const int COLUMN_CONSUMER_FG = 5;    
        public const int COLUMN_PRODUCER_NAME = 0;  
        public const int COLUMN_PRODUCER_IDN = 1;   
        public const int COLUMN_PRODUCER_FG = 2;
    
        private CrossCommunication _node = null;
        private SercosCCModel _model = null;
        private ArrayList _children = new ArrayList();
        /// <summary>
        /// Root nodes point to themselves here; nodes built with a parent leave this null.
        /// </summary>
        private CCNode _root = null;
        private CCNode _parent = null;
        private CCSetting _setting = null;
        private bool _bReadOnly = false;
        private bool _bCCProducerValid = true;
        private bool _bCCConsumerValid = true;

        public CCNode(CrossCommunication item, SercosCCModel model)
        {
            _node = item;
            _model = model;
            _root = this;
        }

        /// <summary>
        /// A null parent makes the node its own root. Otherwise it is appended to the parent's
        /// children, so the child's position follows construction order.
        /// </summary>
        public CCNode(CCSetting item, SercosCCModel model, CCNode parent)
        {
            if (parent == null)
            {
                _root = this;
            }
            else
            {
                parent._children.Add(this);
            }
            _setting = item;
            _model = model;
            _parent = parent;
        }

        public CrossCommunication ItemData
        {
	        get 
	        { 
		        return _node;
	        }
	        set 
	        { 
		        _node = value;
	        }
        }

        public CCSetting Setting
        {
            get
            {
                return _setting;
            }
            set
            {
                _setting = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                _bReadOnly = value;
            }
        }

        public bool CCProducerValid
        {
            get
            {
                return _bCCProducerValid;
            }
            set
            {
                _bCCProducerValid = value;
            }
        }

        public bool CCConsumerValid
        {
            get
            {
                return _bCCConsumerValid;
            }
            set
            {
                _bCCConsumerValid = value;
            }
        }

        #region ITreeTableNodeMembers

        /// <summary>
        /// Rows with no parent read from the wrapped CrossCommunication and show only the first
        /// consumer, returning empty strings when there are no consumers. An unknown column throws.
        /// Child rows return the setting's fields in consumer columns and an empty string for any
        /// other index, including indexes out of range.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (_parent == null)
            {
                switch (nColumnIndex)
                {				
                    case CCNode.COLUMN_CONSUMER_FG:
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].stIDNName;
                        else
                            return string.Empty;
                    case CCNode.COLUMN_CONSUMER_IDN:
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].IDN.ToString();
                        else
                            return string.Empty;
                    case CCNode.COLUMN_CONSUMER_NAME:
                        if (_node.Consumer.Count > 0)
                            return _node.Consumer[0].stName;
                        else
                            return string.Empty;
                    case CCNode.COLUMN_PRODUCER_FG:
                        return _node.Producer.stIDNName;
                    case CCNode.COLUMN_PRODUCER_IDN:
                        return _node.Producer.IDN.ToString();
                    case CCNode.COLUMN_PRODUCER_NAME:
                        return _node.Producer.stName;
                    default:
                        throw new ArgumentOutOfRangeException("nColumnIndex");
                }
            }
            else
            {
                switch (nColumnIndex)
                {
                    case CCNode.COLUMN_CONSUMER_FG:
                        return _setting.stIDNName;
                    case CCNode.COLUMN_CONSUMER_IDN:
                        return _setting.IDN.ToString();
                    case CCNode.COLUMN_CONSUMER_NAME:
                        return _setting.stName;
                    default:
                        return string.Empty;
                }
            }
        }

        public bool HasChildren
        {
            get { return (ChildCount > 0); }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }


        /// <summary>
        /// Removes the first matching entry from this list and does nothing if the node is absent;
        /// the removed node keeps its own Parent reference.
        /// </summary>
        public virtual void RemoveChild(CCNode node)
        {
            _children.Remove(node);
        }

        /// <summary>
        /// Matches IsEditable, which returns false for every column, so every cell is read-only.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// Returns -1 when the node is not a direct child.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// An index at or past the count returns null instead of throwing. A negative index still
        /// reaches the ArrayList indexer, which throws.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
            {
                return (ITreeTableNode)_children[nIndex];
            }
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }
        #endregion

    };
}
