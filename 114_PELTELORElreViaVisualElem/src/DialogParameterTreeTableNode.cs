using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// This class represents a node of the tree-table control that lists the dialog parameters. 
    /// It manages the parameter data.
    /// </summary>
    internal sealed class DialogParameterTreeTableNode : ITreeTableNode
    {
        #region fields

        /// <summary>
        /// The index of the name column. 
        /// </summary>
        private const int COLIDX_NAME = 0;

        /// <summary>
        /// The index of the Type column. 
        /// </summary>
        private const int COLIDX_TYPE = 1;

        /// <summary>
        /// The index of the value column. 
        /// </summary>
        internal const int COLIDX_VALUE = 2;

        /// <summary>
        /// Image of a variable of type InOut. 
        /// </summary>
        private static readonly Image s_imageVarInOut;

        /// <summary>
        /// Image of a variable of type Input. 
        /// </summary>
        private static readonly Image s_imageVarInput;

        /// <summary>
        /// Image of a variable of type Output. 
        /// </summary>
        private static readonly Image s_imageVarOutput;

        /// <summary>
        /// Image of a variable of type VAR. 
        /// </summary>
        private static readonly Image s_imageVar;

        /// <summary>
        /// Image of a variable of type InOutDialog. 
        /// </summary>
        private static readonly Image s_imageVarInOutDialog;

        /// <summary>
        /// The variable belonging to the information of this class.
        /// </summary>
        private IVisualInterfaceVariable _visualInterfaceVariable;

        /// <summary>
        /// The text of the corresponding cell in the table.
        /// </summary>
        private string _stValue = null;

        /// <summary>
        /// The model that owns this node.
        /// </summary>
        private ITreeTableModel _owningModel = null;
        #endregion //fields

        #region constructor
        /// <summary>
        /// static constructor
        /// </summary>
        static DialogParameterTreeTableNode()
        {
            // initialize icon handles
            System.Drawing.Icon iVarInOut = APEnvironment.Engine.ResourceManager.GetIcon(
                            typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico");
            // Each icon is read from an embedded resource of this assembly; the resource names
            // must match the embedded file names exactly, or the lookup fails while the type is
            // first used.
            System.Drawing.Icon iVarInput = APEnvironment.Engine.ResourceManager.GetIcon(
                            typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
            System.Drawing.Icon iVarOutput = APEnvironment.Engine.ResourceManager.GetIcon(
                            typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico");
            System.Drawing.Icon iVar = APEnvironment.Engine.ResourceManager.GetIcon(
                            typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
            System.Drawing.Icon iVarInOutDialog = APEnvironment.Engine.ResourceManager.GetIcon(
                            typeof(DialogParameterTreeTableNode), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutDialog.ico");
            // The icons are turned into bitmaps once and shared by every node, so the images must
            // not be disposed or changed by a single node or cell.
            s_imageVarInOut = System.Drawing.Bitmap.FromHicon(iVarInOut.Handle);
            s_imageVarInput = System.Drawing.Bitmap.FromHicon(iVarInput.Handle);
            s_imageVarOutput = System.Drawing.Bitmap.FromHicon(iVarOutput.Handle);
            s_imageVar = System.Drawing.Bitmap.FromHicon(iVar.Handle);
            s_imageVarInOutDialog = System.Drawing.Bitmap.FromHicon(iVarInOutDialog.Handle);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="visualInterfaceVariable">The variable belonging to the information of this node</param>
        /// <param name="owningModel">The model that owns this node</param>
        internal DialogParameterTreeTableNode(IVisualInterfaceVariable visualInterfaceVariable, ITreeTableModel owningModel)
        {
            // The variable is not checked for null; ParameterName, ParameterType and GetValue all
            // dereference it.
            _visualInterfaceVariable = visualInterfaceVariable;
            // The owning model receives the change notification in SetValue, so it must be set
            // before a value is edited.
            _owningModel = owningModel;
        }
        #endregion //constructor

        #region properties
        /// <summary>
        /// Returns names of the parameters.
        /// </summary>
        internal string ParameterName
        {
            get
            {
                string stName = null;
                // Variables that offer IVisualInterfaceVariable1 are shown by their OrgName; all
                // others fall back to Name.
                if (_visualInterfaceVariable is IVisualInterfaceVariable1)
                {
                    stName = (_visualInterfaceVariable as IVisualInterfaceVariable1).OrgName;
                }
                else
                {
                    stName = _visualInterfaceVariable.Name;
                }
                return stName;
            }
        }

        /// <summary>
        /// Returns the kind of variable, e.g. VarInput etc.
        /// </summary>
        internal Operator ParameterType
        {
            get
            {
                return _visualInterfaceVariable.VariableType;
            }
        }

        /// <summary>
        /// Returns the value of the parameter.
        /// </summary>
        internal string ParameterValue
        {
            get
            {
                // A value that was never set reads as an empty string, so the table never shows
                // null in the value column.
                if(null == _stValue)
                {
                    return string.Empty;
                }
                return _stValue;
            }
            set
            {
                // The setter stores the text without raising the model's changed event; only
                // SetValue notifies the model.
                _stValue = value;
            }
        }
        #endregion //properties

        #region methods
        #region ITreeTableNode Members

        /// <summary>
        /// Returns always false because the DialogParameterTreeTableNode has no child nodes.
        /// </summary>
        public bool HasChildren
        {
            get 
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns always 0 because the DialogParameterTreeTableNode has no child nodes.
        /// </summary>
        public int ChildCount
        {
            get 
            { 
                return 0;
            }
        }

        /// <summary>
        /// Returns always null because the DialogParameterTreeTableNode has no child nodes.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }
        
        /// <summary>
        /// Returns always -1 because the DialogParameterTreeTableNode has no child nodes.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }
        
        /// <summary>
        /// Returns the GetValue of the corresponding column
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            object objNodeValue = null;

            // The column indices are fixed: 0 is the name with icon, 1 is the type and 2 is the
            // editable value; any other index shows "???".
            switch(nColumnIndex)
            {
                case COLIDX_NAME:
                    Image imageToShow = null;
                    // Each variable kind gets its own icon, except VarInputDialog, which reuses
                    // the InOut dialog icon.
                    switch(_visualInterfaceVariable.VariableType)
                    {
                        case Operator.VarInput:
                            imageToShow=s_imageVarInput;
                            break;
                        case Operator.VarInputDialog:
                            imageToShow=s_imageVarInOutDialog;
                            break;
                        case Operator.VarInOut:
                            imageToShow=s_imageVarInOut;
                            break;
                        case Operator.VarOutput:
                            imageToShow=s_imageVarOutput;
                            break;
                        case Operator.Var:
                            imageToShow=s_imageVar;
                            break;
                        default:
                            // it must not be a variable but a method for example
                            break;
                    }
                    // For kinds without an icon the cell still shows the name, with a null image.
                    objNodeValue = new IconLabelTreeTableViewCellData(imageToShow,ParameterName);
                    break;
                case COLIDX_TYPE:
                    objNodeValue = _visualInterfaceVariable.Type;
                    break;
                case COLIDX_VALUE:
                    objNodeValue = ParameterValue;
                    break;
                default:
                    objNodeValue = "???";
                    break;
            }

            return objNodeValue;
        }
        
        /// <summary>
        /// Returns if the cell is editable, in our case only the textboxes for the parameters can be edited. 
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the value column can be edited; name and type are read-only.
            return (DialogParameterTreeTableNode.COLIDX_VALUE == nColumnIndex);
        }
        
        /// <summary>
        /// Returns the parent node of this node object.
        /// </summary>
        public ITreeTableNode Parent
        {
            get 
            { 
                // Nodes are flat rows directly under the model, so there is never a parent node.
                return null;
            }
        }
        
        /// <summary>
        /// Sets the value of the data cell of the given index. 
        /// </summary>
        /// <param name="nColumnIndex">The index of the cell</param>
        /// <param name="value">The value to set</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // Only string values for the value column are stored; null, non-string values or other
            // columns are ignored without notice.
            if(COLIDX_VALUE == nColumnIndex && value != null && (value is string))
            {
                // The model must be told about the change; without the changed event the edited
                // value is not taken over.
                _stValue = (string)value;
                // raise event changed of the model, otherwise changed data the value will not be taken into consideration.
                _owningModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            }
        }
        
        /// <summary>
        /// Swaps the child nodes with the given indices. 
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {}
        #endregion
        #endregion //methods
    }
}
