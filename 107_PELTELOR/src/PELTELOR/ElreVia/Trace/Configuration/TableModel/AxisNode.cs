/*
 * A leaf tree-table node that labels one axis under a diagram. GetValue returns a TraceTreeData
 * holding the time-axis or Y-axis caption, chosen by the axis kind given at construction, and
 * Parent returns the diagram node given at the same time. The node has no children and is never
 * editable. SetValue and GetChild reject every call with ArgumentOutOfRangeException.
 */
using System;

namespace PELTELOR.ElreVia.Trace.Configuration.TableModel
{
    public sealed class AxisNode : ITraceNode
    {
        private TracePresentationTreeTableModel _model;
        private PELTELOR.ElreVia.Controls.Controls.ITreeTableNode _diagramNode;

        private EKindOfNode _eWhichAxis;

        /// <summary>
        /// public constructor for Runtime Instantiation mechanism.
        /// </summary>
        public AxisNode()
        {
        }

        #region ITreeTableModel Members

        /// <summary>
        /// Used by the table model to attach the node to a diagram. The parameterless constructor
        /// leaves all three fields unset, so Parent returns null until a node built this way is
        /// filled in elsewhere.
        /// </summary>
        internal AxisNode(TracePresentationTreeTableModel model, EKindOfNode whichAxis, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode diagramNode)
        {
            _model = model;
            _eWhichAxis = whichAxis;
            _diagramNode = diagramNode;

        }

        internal TracePresentationTreeTableModel OwningModel
        {
            set { _model = value; }
        }

        public object GetValue(int nColumnIndex)
        {
            String stValueNode = String.Empty;

            // Any axis kind other than TimeAxis or YAxis leaves the caption as the empty string.
            // The column index plays no part.
            switch (_eWhichAxis)
            {
                case EKindOfNode.TimeAxis:
                    stValueNode = Strings.TimeAxis;
                    break;

                case EKindOfNode.YAxis:
                    stValueNode = Strings.YAxis;
                    break;
            }

            return new TraceTreeData(stValueNode);
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new ArgumentOutOfRangeException();
        }

        public bool HasChildren
        {
            get 
            { 
                // ChildCount is fixed at 0, so this is always false.
                return 0 < ChildCount; 
            }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException();
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get { return _diagramNode; }
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            // With no children, every node passed in yields -1.
            return -1;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        public EKindOfNode WhichNode
        {
            get { return _eWhichAxis; }
        }
        #endregion
    }
}
