/*
 * Edits the settings of an open-dialog input action: which dialog to open, its parameter and
 * result values, a centered or X/Y position, and the modal flag. InitializeIntellisense stores the
 * project handle and calling object, and with bInit true it fills the dialog list. Those two
 * values feed the parameter lookup whenever the selection changes. On each dialog switch, the
 * values of the dialog being left are cached under its name and restored if it is picked again.
 * The X and Y text boxes are replaced by IEC single-line editors, and their bounds are kept in
 * step on resize.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Windows.Forms;  // Windows.Forms
    using System.Drawing;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.IECTextEditor;

    /// <summary>
    /// Summary description for InputOpenDialogControl.
    /// </summary>
    public partial class InputOpenDialogControl : UserControl, IInputActionControl
    {
        // current width of the columns (for fixed width)
        private int[] _iColWidths = null;
        /// <summary>
        /// Name of the dialog whose values the tables show now. It is the key used to save them on
        /// the next switch, and it stays null until a non-empty name is selected.
        /// </summary>
        private string _stPrevDialog = null;
        /// <summary>
        /// Cache of parameters and result values for each dialog name; a saved entry replaces the
        /// old one whole.
        /// </summary>
        private Dictionary<string, DialogConfiguration> _configuration = new Dictionary<string,DialogConfiguration>();

        /// <summary>
        /// Only the result table gets a model here. The parameter model is set on dialog selection,
        /// so until then Parameters returns an empty table.
        /// </summary>
        public InputOpenDialogControl()
        {
            this.InitializeComponent();
            // set model and build columns
            _resultTable.Model = new ResultTreeTableModel();
        }

        #region Intellisense
        #region IInputActionControl Members

        /// <summary>
        /// Places the control at (20,30). Example: node X=100, width 300, view height 500 gives a
        /// size of 360 by 440.
        /// </summary>
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            this.Location = new Point(20, 30);
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = new Size(nodeBounds.X + nodeBounds.Width - 40, viewBounds.Height - 60);
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // not used
        }

        /// <summary>
        /// Returns the combined position (0,0) for any control.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            // not used
            return ControlPositionHelper.CombinePosition(0/*x*/, 0/*y*/);
        }

        #endregion

        public string Dialog
        {
            get
            {
                // Gives an empty string rather than null when nothing is selected.
                if (_cbDialog.SelectedItem != null)
                    return _cbDialog.SelectedItem.ToString();
                else
                    return string.Empty;
            }
            // Every matching item is selected in turn, so with duplicates the last one wins. A
            // null or empty value falls back to the first item, while an unknown non-empty name
            // leaves the selection as it was. Changing SelectedIndex raises SelectedIndexChanged,
            // which rebuilds the tables.
            set 
            {
                string stDialog = value == null ? string.Empty : value.ToString();

                bool _bValid = false;
                for (int i = 0; i < _cbDialog.Items.Count; i++)
                    if (_cbDialog.Items[i].ToString().Equals(stDialog))
                    {
                        _cbDialog.SelectedIndex = i;
                        _bValid = true;
                    }

                if (!_bValid && string.IsNullOrEmpty(stDialog) && _cbDialog.Items.Count > 0)
                    _cbDialog.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reads and writes pass through only while the parameter table holds a
        /// DialogParameterTreeTableModel. Otherwise the getter returns a new empty table and the
        /// setter drops the value.
        /// </summary>
        internal System.Collections.Hashtable Parameters
        {
            get
            {
                if (_parameterTable.Model is DialogParameterTreeTableModel)
                {
                    return ((DialogParameterTreeTableModel)_parameterTable.Model).Parameters;
                }
                else
                    return new System.Collections.Hashtable();
            }
            set
            {
                if (_parameterTable.Model is DialogParameterTreeTableModel)
                {
                    ((DialogParameterTreeTableModel)_parameterTable.Model).Parameters = value;
                }
            }
        }

        /// <summary>
        /// Gives the result selection only when the current dialog has output parameters; otherwise
        /// an empty table, so the cache holds no results for such a dialog.
        /// </summary>
        internal System.Collections.Hashtable ResultValues
        {
            get
            {
                if(_resultTable.Model is ResultTreeTableModel && _parameterTable.Model is DialogParameterTreeTableModel)
                {
                    if (((DialogParameterTreeTableModel)_parameterTable.Model).HasOutputParameters)
                    {
                        return ((ResultTreeTableModel)_resultTable.Model).Selected;
                    }
                    else
                        return new System.Collections.Hashtable();
                }
                else
                    return new System.Collections.Hashtable();
            }
            set
            {
                if(_resultTable.Model is ResultTreeTableModel)
                {
                    ((ResultTreeTableModel)_resultTable.Model).Selected = value;
                }
            }
        }

        internal bool OutputParametersConfigured
        {
            get
            {
                if (_parameterTable.Model is DialogParameterTreeTableModel)
                {
                    return ((DialogParameterTreeTableModel)_parameterTable.Model).OutputParametersConfigured;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// The previous dialog must be saved before _parameterTable.Model is replaced, because
        /// Parameters and ResultValues read from the current models.
        /// </summary>
        private void _cbDialog_SelectedIndexChanged(object sender, EventArgs e)
        {
            object o = _cbDialog.SelectedItem;
            // update parameters
            if (o != null)
            {
                string stName = o.ToString();
                if(!string.IsNullOrEmpty(stName))
                {
                    // save current values
                    if (!string.IsNullOrEmpty(_stPrevDialog))
                    {
                        // Removing first lets Add replace a saved entry; Add alone would throw on
                        // an existing key.
                        if (_configuration.ContainsKey(_stPrevDialog))
                        {
                            _configuration.Remove(_stPrevDialog);
                        }
                        DialogConfiguration _conf = new DialogConfiguration();
                        _conf.Parameters = this.Parameters;
                        _conf.ResultValues = this.ResultValues;
                        _configuration.Add(_stPrevDialog, _conf);
                    }

                    PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable[] vars = Utilities.DetermineDialogParameters(stName, _nProjectHandle, _gdCallingObject);
                    // The assertion only acts in debug builds; otherwise a null array goes on to
                    // the model.
                    System.Diagnostics.Debug.Assert(vars != null);

                    DialogParameterTreeTableModel _model =
                        new DialogParameterTreeTableModel(vars, _gdCallingObject, _nProjectHandle);
                    _parameterTable.Model = _model;
                    // Hides the parameter table when there are no rows, and shows the result table
                    // and its label only when outputs exist.
                    _parameterTable.Visible =  0 < _model.RowCount;
                    _resultTable.Visible = _model.HasOutputParameters;
                    _lblUpdate.Visible = _model.HasOutputParameters;
                    // Clears the result selection, so a dialog with no saved entry starts empty
                    // instead of showing the previous dialog's results.
                    if(_resultTable.Model != null)
                    {
                        ((ResultTreeTableModel)_resultTable.Model).Selected = new System.Collections.Hashtable();
                    }

                    // set parameter values
                    if (_configuration.ContainsKey(stName))
                    {
                        // Restores the values saved when this dialog was last left.
                        DialogConfiguration config = _configuration[stName];
                        this.Parameters = config.Parameters;
                        this.ResultValues = config.ResultValues;
                    }

                    // Recorded only after the switch, so the next change saves under this name.
                    _stPrevDialog = stName;
                }
            }
        }


        /// <summary>
        /// Passes bInit false: the handle, object and editors are updated, but the dialog list is
        /// not filled.
        /// </summary>
        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject)
        {
            this.InitializeIntellisense(nProjectHandle, gdObject, false);
        }

        internal void InitializeIntellisense(int nProjectHandle, Guid gdObject, bool bInit)
        {
            _nProjectHandle = nProjectHandle;
            _gdCallingObject = gdObject;

            if (bInit)
            {
                // Lists every dialog except numpads and keypads, and appends only when at least
                // one is found.
                string[] dialogs = Utilities.GetAllDialogs(nProjectHandle, gdObject, DialogSearchType.AllWithoutNumpadsKeypads);
                if (dialogs.Length > 0)
                {
                    this._cbDialog.Items.AddRange(dialogs);
                }
            }

            // Hands the object and project to an IEC cell editor in column 2 of the current
            // parameter model. This is skipped while no dialog has been selected, because the
            // model is still null then.
            if (this._parameterTable.Model != null && 2 <= this._parameterTable.Model.ColumnCount)
            {
                ITreeTableViewEditor editor = this._parameterTable.Model.GetColumnEditor(2);
                if (editor != null && editor is SingleLineIECCellEditor)
                {
                    SingleLineIECCellEditor sl = (SingleLineIECCellEditor)editor;
                    sl.Initialize(this._gdCallingObject, this._nProjectHandle);
                }
            }

            // Each position editor is created only once. Later calls keep the expression
            // categories from the first call, but the callback reads the current fields.
            if (this._iecTextEdPositionX == null)
            {
                _iecTextEdPositionX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionX, _btPositionX,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject
                );
                this._nProjectHandle = nProjectHandle;
                this._gdCallingObject = gdObject;
            }

            if (this._iecTextEdPositionY == null)
            {
                _iecTextEdPositionY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbPositionY, _btPositionY,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
                    EditorIntellisenseCallback, nProjectHandle, gdObject
                );
                this._nProjectHandle = nProjectHandle;
                this._gdCallingObject = gdObject;
            }
        }

        /// <summary>
        /// Forwards every completion request to the shared helper, using the project handle and
        /// object stored at that moment.
        /// </summary>
        void EditorIntellisenseCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(
                stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
                _nProjectHandle, _gdCallingObject, false, null
            );
        }

        #endregion Intellisense

        /// <summary>
        /// Writes back the widths captured in BeforeEdit, so an edit cannot change column sizes.
        /// iMax covers a change in the column count between the two events.
        /// </summary>
        private void _parameterTable_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // restore column widths
            if (_iColWidths != null && _parameterTable.Columns != null && 0 < _parameterTable.Columns.Count)
            {
                int iMax = Math.Min(_parameterTable.Columns.Count, _iColWidths.Length);
                for (int i = 0; i < iMax; i++)
                {
                    _parameterTable.Columns[i].Width = _iColWidths[i];
                }
            }
        }

        /// <summary>
        /// Starts from null, so AfterEditAccepted restores nothing when the table had no columns.
        /// </summary>
        private void _parameterTable_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
            // remember column widths (so that it is not possible to resize (fixed)
            _iColWidths = null;
            if (_parameterTable.Columns != null && 0 < _parameterTable.Columns.Count)
            {
                _iColWidths = new int[_parameterTable.Columns.Count];
                for (int i = 0; i < _parameterTable.Columns.Count; i++)
                {
                    _iColWidths[i] = _parameterTable.Columns[i].Width;
                }
            }
        }


        /// <summary>
        /// Both radio handlers go through UpdateControlStates. Calls it triggers again carry the
        /// same value, so the checks settle.
        /// </summary>
        private void _rbCentered_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates(this._rbCentered.Checked);
        }

        private void _rbPosition_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates(!this._rbPosition.Checked);
        }

        public bool OpenCentered
        {
            get { return this._rbCentered.Checked; }
            set { UpdateControlStates(value); }
        }

        /// <summary>
        /// Sets both radio buttons as a pair, and enables the X/Y inputs and their buttons only in
        /// position mode.
        /// </summary>
        private void UpdateControlStates(bool bCentered)
        {
            _rbCentered.Checked = bCentered;
            _rbPosition.Checked = !bCentered;
            _tbPositionX.Enabled = _rbPosition.Checked;
            _btPositionX.Enabled = _rbPosition.Checked;
            _tbPositionY.Enabled = _rbPosition.Checked;
            _btPositionY.Enabled = _rbPosition.Checked;
        }

        public bool OpenModal
        {
            get { return this._cbModal.Checked; }
            set { this._cbModal.Checked = value; }
        }

        /// <summary>
        /// The getter prefers the IEC editor once it exists. The setter stores null as empty in the
        /// text box first, then copies that text to the editor.
        /// </summary>
        public string PositionX
        {
            get { return (this._iecTextEdPositionX != null) ? this._iecTextEdPositionX.Text : this._tbPositionX.Text; }
            set { this._tbPositionX.Text = (value == null) ? string.Empty : value;
                if(this._iecTextEdPositionX != null)
                    this._iecTextEdPositionX.Text = this._tbPositionX.Text;
            }
        }

        public string PositionY
        {
            get { return (this._iecTextEdPositionY != null) ? this._iecTextEdPositionY.Text : this._tbPositionY.Text; }
            set
            {
                this._tbPositionY.Text = (value == null) ? string.Empty : value;
                if (this._iecTextEdPositionY != null)
                    this._iecTextEdPositionY.Text = this._tbPositionY.Text;
            }
        }

        /// <summary>
        /// Each editor runs from its text box's left edge to 5 pixels before its button. Example:
        /// box X=10 and button X=200 give a width of 185.
        /// </summary>
        private void InputOpenDialogControl_SizeChanged(object sender, EventArgs e)
        {
            if (this._iecTextEdPositionX != null)
                this._iecTextEdPositionX.Bounds = new Rectangle(this._tbPositionX.Bounds.X, this._tbPositionX.Bounds.Y,
                    this._btPositionX.Bounds.X - this._tbPositionX.Bounds.X - 5, this._tbPositionX.Bounds.Height);

            if (this._iecTextEdPositionY != null)
                this._iecTextEdPositionY.Bounds = new Rectangle(this._tbPositionY.Bounds.X, this._tbPositionY.Bounds.Y,
                    this._btPositionY.Bounds.X - this._tbPositionY.Bounds.X - 5, this._tbPositionY.Bounds.Height);
        }
    }
}
