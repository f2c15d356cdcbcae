/*
 * Property-view editor for an input event cell. BeginEdit opens a modal InputConfigurationEditor
 * for the cell's InputEditorData. It returns a zero-size Label whose Tag, a NodeData, records the
 * cell, the dialog's resulting actions and whether OK was pressed. AcceptEdit then reads that Tag
 * and copies the actions into the cell's InputEditorData only on OK. The cell always shows a fixed
 * configure text and is not text-editable.
 */
using System;
using PELTELOR.ElreVia.PropertyView;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Controls = PELTELOR.ElreVia.Controls;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{6DB5B030-A186-47F5-966C-AF8CDE1ADDFD}")]
    public class TreeTableViewInputConfigurationWrapper : IPropertyViewEditor3
    {
        #region IPropertyViewEditor2 Members

        /// <summary>
        /// A null description throws; any other failure, including a cell value that is not an
        /// InputEditorData, is shown through the message service and yields null instead of a
        /// control.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");

            try
            {
                InputEditorData inData = GetInputEditorData(nodeDescription.Value, nColumnIndex);
                if (inData == null)
                    throw new InvalidOperationException("Wrong/Invalid data for visuinputconfiguration");

                InputConfigurationEditor ice = new InputConfigurationEditor();
                ice.ElementToConfigure = inData.elem;
                // Every available input action factory is offered, and the dialog starts from the
                // cell's current event and actions.
                ice.InputActions = APEnvironment.CreateInputActionFactories().ToArray();
                ice.ConfigurationEvent = inData.configurationEvent;
                ice.ConfiguredInputActions = inData.selectedActions;

                ice.AddOtherConfiguredInputs(inData.elem, inData.configurationEvent);
                
                bool bOk = ice.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK;

                // Set whether or not the dialog ended with OK, so the grid finishes the edit
                // straight away; the outcome travels in the Tag.
                bEditComplete = true;

                //The cty only needs to know if some editor is open, not which contents are being edited
                //.Net forms have a very strange behaviour when being opened in an event handler of another form.
                //The event might come from a non-modal dialog and the editor itself is just non-modal, but nevertheless
                //the PropertyGrid will hang until the editor is closed. This hack with a label is just a hack to deal with that.
                Label lbl = new Label();
                lbl.Size = new Size(0,0);
                lbl.Tag = new NodeData(new NodeDescriptionIndexData(nodeDescription, nColumnIndex), ice.ConfiguredInputActions, bOk);
                return lbl;
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "VisualElem_InputConfigBeginEdit_Error");
                return null;
            }
        }

        

        /// <summary>
        /// Returns null when the control's Tag is not a NodeData or the cell value is not an
        /// InputEditorData. After Cancel the data comes back unchanged; after OK its
        /// selectedActions is replaced by the dialog's array itself, not a copy.
        /// </summary>
        public object  AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            NodeData cv = control.Tag as NodeData;
            if (cv == null)
                return null;
            
            InputEditorData inData = GetInputEditorData(nodeDescription.Value, cv.celldata.ColumnIndex);

            if (inData == null)
                return null;
            if (cv.bOk)
                inData.selectedActions = cv.selection;
            return inData;
        }
        #endregion

        #region IPropertyViewEditor2 Members

        /// <summary>
        /// Always true, so a single click starts the edit.
        /// </summary>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {

            return true;
        }
        #endregion

        #region helper
        private InputEditorData GetInputEditorData(object value, int nColumnIndex)
        {
            InputEditorData inData = value as InputEditorData;
            return inData;
           
        }
        
        #endregion

        #region IPropertyViewEditor3 Members

        /// <summary>
        /// Read from this class's TypeGuid attribute; InputEventHelper assigns it as EditorGuid on
        /// each input event cell.
        /// </summary>
        public static Guid Guid
        {
            get { return ((TypeGuidAttribute)typeof(TreeTableViewInputConfigurationWrapper).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            return null;
        }

        /// <summary>
        /// No button action, no free text, a fixed display string and a position offset of -1: the
        /// cell is edited only through the dialog.
        /// </summary>
        public bool IsTextEditable(Control control)
        {
            return false;
        }

        public string ConvertToString(Control control)
        {
            return Strings.Configure;
        }

        public void ConvertFromString(string stText, Control control)
        {
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            
        }

        public long GetPositionOffset(Control control)
        {
            return -1;
        }

        #endregion
    }


    /// <summary>
    /// Value object behind each input event cell: the element, the event name and the actions
    /// configured for it.
    /// </summary>
    class InputEditorData 
    {
        #region fields
        public IVisualElem elem;
        public string configurationEvent;
        /// <summary>
        /// Starts as an empty array so a new instance reports no actions rather than null.
        /// </summary>
        public IInputAction[] selectedActions = new IInputAction[0];

        /// <summary>
        /// Deep copy in which each action is cloned through ICloneable, so an action that does not
        /// implement it makes the cast throw InvalidCastException; a null array gives null.
        /// </summary>
        internal IInputAction[] SelectedActionsCloned 
        {
            get
            {
                if (selectedActions == null)
                    return null;
                IInputAction[] clones = new IInputAction[selectedActions.Length];
                for (int i = 0; i < selectedActions.Length; i++)
                    clones[i] = (IInputAction)((ICloneable)selectedActions[i]).Clone();
                return clones;
            }
        }

        #endregion

        /// <summary>
        /// The grid shows the fixed configure text instead of the action list.
        /// </summary>
        public override string  ToString()
        {
            return Strings.Configure;
        }
    }

	/// <summary>
	/// Holds node description and column index of a property view cell
	/// </summary>
	public class NodeDescriptionIndexData
	{
		private IPropertyViewNodeDescription _nodeDescription;
		private int _nColumnIndex;

		public NodeDescriptionIndexData(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
            _nodeDescription = nodeDescription;
			_nColumnIndex = nColumnIndex;
		}

        public IPropertyViewNodeDescription NodeDescription
		{
            get { return _nodeDescription; }
		}
		
		public int ColumnIndex
		{
			get { return _nColumnIndex; }
		}
	}

    /// <summary>
    /// Carries the dialog result from BeginEdit to AcceptEdit through the Label's Tag.
    /// </summary>
    class NodeData
    {
        public bool bOk;
        public NodeDescriptionIndexData celldata;
        public IInputAction[] selection;

        public NodeData(NodeDescriptionIndexData cd, IInputAction[] sel, bool bWasOk)
        {
            celldata = cd;
            selection = sel;
            bOk = bWasOk;
        }
    }
}
