using System;
using System.Collections;
using System.Drawing;
using System.Security.Policy;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using static PELTELOR.ElreVia.Core.SystemInstances;
namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    /// <summary>
    /// The node of Tree-Table-View. [S] {6C8ADE94-F774-4d77-B686-8DA155BFE1C4} [D] {CA0A4E57-60C5-44d2-9148-19C8E2443344}.
    /// </summary>
    public class VisualElemListNode : IVisualElemListNode
    {
        // {CECD82C0-66BB-4012-B95F-F908E9B93172} Column definition
        public const int COLUMN_TYPE                = 0;
        /// <summary>
        /// These indexes must match the column order of the view. GetValue, SetValue and IsEditable
        /// all rely on them.
        /// </summary>
        public const int COLUMN_POSITION_X          = 1;
        public const int COLUMN_POSITION_Y          = 2;
        public const int COLUMN_POSITION_WIDTH      = 3;
        public const int COLUMN_POSITION_HEIGHT     = 4;
        public const int COLUMN_ID                  = 5;
        public const int COLUMN_NAME                = 6;
        public const int COLUMN_ACCESSRIGHT         = 7;
        
        private VisualElemListModel _model;
        /// <summary>
        /// The item is stored as IVisualElemListItem2. The Item setter ignores any value that does
        /// not implement it.
        /// </summary>
        private IVisualElemListItem2 _visualElemListItem;
        private IVisualElemListNode _parent;
        private bool _bSelected;
        private ArrayList _childNodes;
        /// <summary>
        /// One padlock image is shared by all nodes. It is loaded once, by the static constructor.
        /// </summary>
        private static readonly Image IMAGE_PADLOCK;


        /// <summary>
        /// Default constructor
        /// </summary>
        public VisualElemListNode()
        {
            _childNodes = new ArrayList();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="parent">Parent node</param>
        /// <param name="visualElemListItem">Item</param>
        public VisualElemListNode(VisualElemListModel model, VisualElemListNode parent, VisualElemListItem
            visualElemListItem)
        {
            if( visualElemListItem == null ) {
                throw new ArgumentNullException("visualElemListItem");
            }
            _model = model;

            _parent = parent;
            _visualElemListItem = visualElemListItem;

            _childNodes = new ArrayList();
        }
        /// <summary>
        /// Initializes the <see cref="VisualElemListNode"/> class.
        /// </summary>
        static VisualElemListNode()
        {
            // Any exception here becomes a TypeInitializationException on every later use of this
            // class.
            Icon ic = SystemInstances.Engine.ResourceManager.GetIcon(typeof(VisualElemListNode), "PELTELOR.ElreVia.VisualEditor.Resources.SecuritySmall.ico");
            IMAGE_PADLOCK = Bitmap.FromHicon(ic.Handle);
        }
        #region IVisualElemListNode Members
        /// <summary>
        /// IVisualElemListItem
        /// </summary>
        public IVisualElemListItem Item
        {
            get
            {
                return _visualElemListItem;
            }
            set
            {
                // A value of any other type is ignored silently, and the previous item is kept.
                if( value is IVisualElemListItem2 ) {
                    _visualElemListItem = (IVisualElemListItem2) value;
                }
            }
        }

        /// <summary>
        /// VisualElemListModel
        /// </summary>
        public VisualElemListModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }
        /// <summary>
        /// Is the node is selected
        /// </summary>
        public bool Selected
        {
            get
            {
                return _bSelected;
            }
            set
            {
                _bSelected = value;
            }
        }

        #endregion

        #region ITreeTableNode Members
        /// <summary>
        /// True if the cell has children.
        /// </summary>
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }
        /// <summary>
        /// Gets the number of children of the node.
        /// </summary>
        public int ChildCount
        {
            get
            {
                if (_childNodes != null)
                    return _childNodes.Count;
                else
                    return 0;
            }

        }
        /// <summary>
        /// Inserts a node on the position of the parameter nIndex, using the position of child nodes
        /// </summary>
        /// <param name="nIndex">Position of the inserted ITrableNode</param>
        /// <param name="node">Node to insert</param>
        public void InsertChild(int nIndex, VisualElemListNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // The parent is set before the insert and the event, so handlers see the correct
            // Parent and Index.
            node.ParentNode = this;
            _childNodes.Insert(nIndex,node);
            if (_model != null)
            {
                // A node that is not attached to a model raises no event.
                _model.RaiseInserted(node);
            }
            return;
        }
        /// <summary>
        /// Inserts a node on the last position, using the position of child nodes
        /// </summary>
        /// <param name="node">Node to insert</param>
        public void AppendChild(IVisualElemListNode node)
        {
            if( node == null ) {
                throw new ArgumentNullException("node");
            }
            node.ParentNode = this;
            ITreeTableNode nodeTree = node as ITreeTableNode;
            if (nodeTree == null)
            {
                throw new ArgumentException("The specified node must be a ITreeTableNode.");
            }
            // Inserting at ChildCount appends at the end.
            _childNodes.Insert(ChildCount, node);
            if( _model != null ) {
                _model.RaiseInserted(nodeTree);
            }
        }
        /// <summary>
        /// Removes all child nodes.
        /// </summary>
        public void RemoveAllChilds()
        {
            // Raises no model event and leaves the children's ParentNode unchanged.
            if (ChildCount > 0)
            {
                _childNodes.Clear();
            }
        }
        /// <summary>
        /// Gets the index of the specified node.
        /// </summary>
        /// <param name="node">The node to search within the cells children.</param>
        /// <returns>Node index.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // Only a VisualElemListNode is searched for. Any other node yields -1.
            if (node is VisualElemListNode)
            {
                return _childNodes.IndexOf(node);
            }
            return -1;
        }
        /// <summary>
        /// Gets the index of the node.
        /// </summary>
        public int Index
        {
            get
            {
                ITreeTableNode parent = this.Parent;
                if (parent != null)
                {
                    return parent.GetIndex(this);
                }
                // A root node has no parent and is indexed in the model's Sentinel, so it needs
                // Model to be set.
                return this._model.Sentinel.GetIndex(this);
            }
        }
        /// <summary>
        /// Gets the node with the specified nIndex.
        /// </summary>
        /// <param name="nIndex">The zero-based node index to get.</param>
        /// <returns>Returns the queried node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Throws ArgumentOutOfRangeException when the index is outside 0 to ChildCount-1.
            return (ITreeTableNode)_childNodes[nIndex];
        }
        /// <summary>
        /// Gets the parent of the node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                if (_parent == null)
                {
                    return null;
                }
                return (ITreeTableNode)_parent;
            }
        }
        /// <summary>
        /// Gets the parent of the node.
        /// </summary>
        public IVisualElemListNode ParentNode
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;;
            }
        }
        /// <summary>
        /// Determines whether the cell's value on the specified column is editable.
        /// Only the columns X, Y, Width, Height and Name are editable.
        /// </summary>
        /// <param name="nColumnIndex">The column index of the node.</param>
        /// <returns>Returns true if the cell can be editable, else false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_POSITION_X:
                case COLUMN_POSITION_Y:
                    return true;
                case COLUMN_POSITION_WIDTH:
                case COLUMN_POSITION_HEIGHT:
                    // Size is editable only for an IVisualElemListItem3 whose RectangleType is
                    // true. Other elements keep width and height read-only.
                    if (_visualElemListItem is IVisualElemListItem3 &&
                        ((IVisualElemListItem3)_visualElemListItem).RectangleType)
                    {
                        return true;
                    }
                    break;
                case COLUMN_NAME:
                    return true;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Value of a cell for the column nColumnIndex.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column.</param>
        /// <returns>Returns the value on the given nColumnIndex.</returns>
        public object GetValue(int nColumnIndex)
        {
           switch (nColumnIndex)
           {
               case COLUMN_TYPE:
                   return new IconLabelTreeTableViewCellData(_visualElemListItem.Image, "#" + _visualElemListItem.Index + " " + _visualElemListItem.Type);
               case COLUMN_POSITION_X:
                   // Plain integer text, which SetValue parses back.
                   return string.Format("{0}", _visualElemListItem.Position.X);
               case COLUMN_POSITION_Y:
                   return string.Format("{0}", _visualElemListItem.Position.Y);
               case COLUMN_POSITION_WIDTH:
                   return string.Format("{0}", _visualElemListItem.Position.Width);
               case COLUMN_POSITION_HEIGHT:
                   return string.Format("{0}", _visualElemListItem.Position.Height);
               case COLUMN_ID:
                   // Returned as an int, not as text like the position columns.
                   return _visualElemListItem.Id;
               case COLUMN_NAME:
                   return _visualElemListItem.Name;
               case COLUMN_ACCESSRIGHT:
                   if ( _visualElemListItem.LimitedAccessRights)
                   {
                       return new IconLabelTreeTableViewCellData(IMAGE_PADLOCK, string.Empty);
                   }
                   else
                   {
                       return new IconLabelTreeTableViewCellData(null, string.Empty);
                   }
               default:
                       // Any column outside 0 to 7 throws.
                       throw new ArgumentOutOfRangeException("nColumnIndex");
           }
        }

        /// <summary>
        /// Sets the value for a cell in column nColumnIndex.
        /// </summary>
        /// <param name="nColumnIndex">The zero-based index of the column.</param>
        /// <param name="value">The new value of the cell.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Null is rejected for every column, before the column is checked.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            Rectangle rect = _visualElemListItem.Position;
            int nValue=0;
            switch (nColumnIndex)
            {
                case COLUMN_POSITION_X:
                    // Text that does not parse leaves the item unchanged and raises no event. For
                    // example, "12" sets 12, while "12.5" or an empty string is ignored.
                    if (!int.TryParse(value.ToString(), out nValue))
                    {
                        return;
                    }
                    rect.X = nValue;
                    break;
                case COLUMN_POSITION_Y:
                    if (!int.TryParse(value.ToString(), out nValue))
                    {
                        return;
                    }
                    rect.Y = nValue;
                    break;
                case COLUMN_POSITION_WIDTH:
                    if (!int.TryParse(value.ToString(), out nValue))
                    {
                        return;
                    }
                    rect.Width = nValue;
                    break;
                case COLUMN_POSITION_HEIGHT:
                    if (!int.TryParse(value.ToString(), out nValue))
                    {
                        return;
                    }
                    rect.Height = nValue;
                    break;
                case COLUMN_NAME:
                    // Throws InvalidCastException when the value is not a string.
                    _visualElemListItem.Name = (string)value;
                    break;
                default:
                    // The read-only columns (type, id, access right) throw instead of being
                    // ignored.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
           }
           // The rectangle is written back on every path, including a Name edit, where it is
           // unchanged.
           _visualElemListItem.Position = rect;

           TreeTableModelEventArgs args = new TreeTableModelEventArgs(null, nColumnIndex, this);
           // Needs a model. The view is refreshed first, then the change is passed on to the
           // editor.
           _model.RaiseChanged(this);
           _model.OnElementValueChanged(args);
           
        }
        /// <summary>
        /// Creates the event arguments for this node.
        /// </summary>
        TreeTableModelEventArgs CreateEventArgs()
        {
            return new TreeTableModelEventArgs(Parent, Index, this);
        }
        #endregion

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
