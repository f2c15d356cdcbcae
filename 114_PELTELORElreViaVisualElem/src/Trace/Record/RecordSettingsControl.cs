/*
 * Provides the record-settings panel of a trace editor: a controller fills it through the Show
 * methods and receives the user's edits through IRecordSettingsControlViewListener. Most Show
 * methods raise _bFromController around their update, so the change events that update fires are
 * not sent back to the controller. User edits go the other way: handlers forward trimmed text,
 * converted indices or the selected task to the listener set through Controller. The two IEC
 * editors are built on demand inside their placeholder panels, and every method that touches them
 * needs the matching Initialize...Selection call first. Positions come from the nested layout
 * engine, which stacks rows downward from the top and the resolution, autostart and button rows
 * upward from the bottom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    /// <summary>
    /// Acts as the view half of a model/view pair: it implements the model-listener interface so
    /// the model can push values in, and it talks back only through the view-listener interface.
    /// </summary>
    public class RecordSettingsControl : UserControl, IRecordSettingsControlModelListener
    {
        #region Fields
        /// <summary>
        /// Target of user-driven changes; most handlers test it for null and drop the change while
        /// no controller has been assigned.
        /// </summary>
        private IRecordSettingsControlViewListener _recordSettingsControlViewListener;
        public const string HelpURL = "core_Visualization.chm::/_visu_cmd_configure_trace.htm";

        private Panel _panelTriggerVariable;
        /// <summary>
        /// Configured in InitializeComponent with AllowNegativeValues false; its text is sent to
        /// the listener unparsed.
        /// </summary>
        private IntegerTextBox _tbPostTrigger;
        private Label _lbPostTrigger;
        private Label _labelTriggerLevel;
        private IconComboBox _cmbTriggerEdge;
        private Label _labelTriggerEdge;
        private IconComboBox _cmbTask;
        private Label _TaskLabel;
        private Button _btLaunchInputAssistantTrigger;
        private Button _btAppearance;
        private Label _lbComment;
        private TextBox _tbComment;
        private GroupBox _groupBoxRecordSettings;
        private IContainer components;
        private ErrorProvider _errorProvider;
        private Panel _panelRecordCondition;
        private Button _btLaunchInputAssistantRecordCondition;
        private Label _labelRecordCondition;
        private CheckBox _checkBoxAutostart;
        private ComboBox _comboBoxResolution;
        private Label _labelResolution;
        private ComboBox _cbTriggerSignal;
        private Button _btAdvanced;
        /// <summary>
        /// Tooltip provider; it shares the components container with the error provider, so Dispose
        /// releases both.
        /// </summary>
        private ToolTip m_tt;
        /// <summary>
        /// Shows the duration text pushed by ShowBufferDuration; the layout engine places it to the
        /// right of the post-trigger box.
        /// </summary>
        private Label m_lbPostTriggerDur;
        private Button _btCopyFromTrace;
        private TextBox _tbTriggerLevel;
        private Label _lblEnableTrigger;
        private CheckBox _cbEnableTrigger;
        private Button _btTrendStorage;
        private Label _lblAutostart;

        /** true while the controller updates the displayed values */
        private bool _bFromController = false;

        /** IEC text editor for trigger variable */
        private ISingleLineIECTextEditor3 _editorTriggerVariable = null;

        /** IEC text editor for record condition */
        private ISingleLineIECTextEditor3 _editorRecordCondition = null;
        #endregion

        #region Properties
        /**
		 * Set the controller of the record settings control.
		 */
        internal IRecordSettingsControlViewListener Controller
        {
            // Write-only; events raised before the controller is set are dropped by the null
            // checks in the handlers.
            set { this._recordSettingsControlViewListener = value; }
        }
        #endregion
		
		#region Controller-independent implementation (UI logic)
		/**
		 * Creates a new RecordSettingsControl instance.
		 */
		public RecordSettingsControl()
		{
			// Builds only the designer-created child controls; the two IEC editors are added later
			// by InitializeTriggerVariableSelection and InitializeRecordConditionSelection.
			this.InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the components container, which owns the error
            // provider and tooltip; child controls are released by the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and wires all child controls with layout suspended, taking text, tooltips and
        /// combo items from the resource file. The Bounds these resources give are replaced on
        /// every layout pass by RecordSettingsControlLayoutEngine. All user-facing event handlers
        /// are attached here, except the IEC editor handlers, which are attached when the editors
        /// are created.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RecordSettingsControl));
            this._panelTriggerVariable = new Panel();
            this._lbPostTrigger = new Label();
            this._labelTriggerLevel = new Label();
            this._cmbTriggerEdge = new IconComboBox();
            this._labelTriggerEdge = new Label();
            this._cmbTask = new IconComboBox();
            this._TaskLabel = new Label();
            this._btLaunchInputAssistantTrigger = new Button();
            this._btAppearance = new Button();
            this._lbComment = new Label();
            this._tbComment = new TextBox();
            this._groupBoxRecordSettings = new GroupBox();
            this._btTrendStorage = new Button();
            this._lblEnableTrigger = new Label();
            this._cbEnableTrigger = new CheckBox();
            this._btCopyFromTrace = new Button();
            this._tbTriggerLevel = new TextBox();
            this.m_lbPostTriggerDur = new Label();
            this._panelRecordCondition = new Panel();
            this._btAdvanced = new Button();
            this._cbTriggerSignal = new ComboBox();
            this._btLaunchInputAssistantRecordCondition = new Button();
            this._comboBoxResolution = new ComboBox();
            this._labelResolution = new Label();
            this._checkBoxAutostart = new CheckBox();
            this._tbPostTrigger = new IntegerTextBox();
            this._labelRecordCondition = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            this.m_tt = new ToolTip(this.components);
            this._lblAutostart = new Label();
            this._groupBoxRecordSettings.SuspendLayout();
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _panelTriggerVariable
            // 
            resources.ApplyResources(this._panelTriggerVariable, "_panelTriggerVariable");
            this._panelTriggerVariable.BorderStyle = BorderStyle.Fixed3D;
            this._panelTriggerVariable.Name = "_panelTriggerVariable";
            // 
            // _lbPostTrigger
            // 
            resources.ApplyResources(this._lbPostTrigger, "_lbPostTrigger");
            this._lbPostTrigger.Name = "_lbPostTrigger";
            // 
            // _labelTriggerLevel
            // 
            resources.ApplyResources(this._labelTriggerLevel, "_labelTriggerLevel");
            this._labelTriggerLevel.Name = "_labelTriggerLevel";
            // 
            // _cmbTriggerEdge
            // 
            this._cmbTriggerEdge.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbTriggerEdge.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbTriggerEdge, "_cmbTriggerEdge");
            this._cmbTriggerEdge.Name = "_cmbTriggerEdge";
            this.m_tt.SetToolTip(this._cmbTriggerEdge, resources.GetString("_cmbTriggerEdge.ToolTip"));
            this._cmbTriggerEdge.SelectedIndexChanged += new EventHandler(this._cbTriggerEdge_SelectedIndexChanged);
            // 
            // _labelTriggerEdge
            // 
            resources.ApplyResources(this._labelTriggerEdge, "_labelTriggerEdge");
            this._labelTriggerEdge.Name = "_labelTriggerEdge";
            // 
            // _cmbTask
            // 
            resources.ApplyResources(this._cmbTask, "_cmbTask");
            this._cmbTask.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbTask.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbTask.Name = "_cmbTask";
            this.m_tt.SetToolTip(this._cmbTask, resources.GetString("_cmbTask.ToolTip"));
            this._cmbTask.SelectedIndexChanged += new EventHandler(this._cmbTask_SelectedIndexChanged);
            // 
            // _TaskLabel
            // 
            resources.ApplyResources(this._TaskLabel, "_TaskLabel");
            this._TaskLabel.Name = "_TaskLabel";
            // 
            // _btLaunchInputAssistantTrigger
            // 
            resources.ApplyResources(this._btLaunchInputAssistantTrigger, "_btLaunchInputAssistantTrigger");
            this._btLaunchInputAssistantTrigger.Name = "_btLaunchInputAssistantTrigger";
            this._btLaunchInputAssistantTrigger.Click += new EventHandler(this._btLaunchInputAssistantTrigger_Click);
            // 
            // _btAppearance
            // 
            resources.ApplyResources(this._btAppearance, "_btAppearance");
            this._btAppearance.Name = "_btAppearance";
            this._btAppearance.Click += new EventHandler(this._btAppearance_Click);
            // 
            // _lbComment
            // 
            resources.ApplyResources(this._lbComment, "_lbComment");
            this._lbComment.Name = "_lbComment";
            // 
            // _tbComment
            // 
            resources.ApplyResources(this._tbComment, "_tbComment");
            this._tbComment.Name = "_tbComment";
            this._tbComment.TextChanged += new EventHandler(this._tbComment_TextChanged);
            // 
            // _groupBoxRecordSettings
            // 
            this._groupBoxRecordSettings.Controls.Add(this._lblAutostart);
            this._groupBoxRecordSettings.Controls.Add(this._btTrendStorage);
            this._groupBoxRecordSettings.Controls.Add(this._lblEnableTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._cbEnableTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._btCopyFromTrace);
            this._groupBoxRecordSettings.Controls.Add(this._tbTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this.m_lbPostTriggerDur);
            this._groupBoxRecordSettings.Controls.Add(this._TaskLabel);
            this._groupBoxRecordSettings.Controls.Add(this._labelTriggerEdge);
            this._groupBoxRecordSettings.Controls.Add(this._panelTriggerVariable);
            this._groupBoxRecordSettings.Controls.Add(this._cmbTask);
            this._groupBoxRecordSettings.Controls.Add(this._panelRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._cmbTriggerEdge);
            this._groupBoxRecordSettings.Controls.Add(this._tbComment);
            this._groupBoxRecordSettings.Controls.Add(this._btAdvanced);
            this._groupBoxRecordSettings.Controls.Add(this._cbTriggerSignal);
            this._groupBoxRecordSettings.Controls.Add(this._lbComment);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._comboBoxResolution);
            this._groupBoxRecordSettings.Controls.Add(this._labelResolution);
            this._groupBoxRecordSettings.Controls.Add(this._checkBoxAutostart);
            this._groupBoxRecordSettings.Controls.Add(this._tbPostTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._lbPostTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._btAppearance);
            this._groupBoxRecordSettings.Controls.Add(this._labelTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this._labelRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantTrigger);
            resources.ApplyResources(this._groupBoxRecordSettings, "_groupBoxRecordSettings");
            this._groupBoxRecordSettings.Name = "_groupBoxRecordSettings";
            this._groupBoxRecordSettings.TabStop = false;
            // 
            // _btTrendStorage
            // 
            resources.ApplyResources(this._btTrendStorage, "_btTrendStorage");
            this._btTrendStorage.Name = "_btTrendStorage";
            this._btTrendStorage.Click += new EventHandler(this._btTrendStorage_Click);
            // 
            // _lblEnableTrigger
            // 
            resources.ApplyResources(this._lblEnableTrigger, "_lblEnableTrigger");
            this._lblEnableTrigger.Name = "_lblEnableTrigger";
            // 
            // _cbEnableTrigger
            // 
            resources.ApplyResources(this._cbEnableTrigger, "_cbEnableTrigger");
            this._cbEnableTrigger.Name = "_cbEnableTrigger";
            this._cbEnableTrigger.UseVisualStyleBackColor = true;
            this._cbEnableTrigger.CheckedChanged += new EventHandler(this._cbEnableTrigger_CheckedChanged);
            // 
            // _btCopyFromTrace
            // 
            resources.ApplyResources(this._btCopyFromTrace, "_btCopyFromTrace");
            this._btCopyFromTrace.Name = "_btCopyFromTrace";
            this._btCopyFromTrace.Click += new EventHandler(this._btCopyFromTrace_Click);
            // 
            // _tbTriggerLevel
            // 
            resources.ApplyResources(this._tbTriggerLevel, "_tbTriggerLevel");
            this._tbTriggerLevel.Name = "_tbTriggerLevel";
            this._tbTriggerLevel.TextChanged += new EventHandler(this._tbTriggerLevel_TextChanged);
            this._tbTriggerLevel.KeyDown += new KeyEventHandler(this._tbTriggerLevel_KeyDown);
            // 
            // m_lbPostTriggerDur
            // 
            resources.ApplyResources(this.m_lbPostTriggerDur, "m_lbPostTriggerDur");
            this.m_lbPostTriggerDur.Name = "m_lbPostTriggerDur";
            // 
            // _panelRecordCondition
            // 
            resources.ApplyResources(this._panelRecordCondition, "_panelRecordCondition");
            this._panelRecordCondition.BorderStyle = BorderStyle.Fixed3D;
            this._panelRecordCondition.Name = "_panelRecordCondition";
            // 
            // _btAdvanced
            // 
            resources.ApplyResources(this._btAdvanced, "_btAdvanced");
            this._btAdvanced.Name = "_btAdvanced";
            this._btAdvanced.Click += new EventHandler(this._btAdvanced_Click);
            // 
            // _cbTriggerSignal
            // 
            this._cbTriggerSignal.BackColor = SystemColors.Control;
            this._cbTriggerSignal.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbTriggerSignal, "_cbTriggerSignal");
            this._cbTriggerSignal.FormattingEnabled = true;
            this._cbTriggerSignal.Items.AddRange(new object[] {
                resources.GetString("_cbTriggerSignal.Items"),
                resources.GetString("_cbTriggerSignal.Items1")});
            this._cbTriggerSignal.Name = "_cbTriggerSignal";
            this._cbTriggerSignal.SelectedIndexChanged += new EventHandler(this._cbTriggerSignal_SelectedIndexChanged);
            // 
            // _btLaunchInputAssistantRecordCondition
            // 
            resources.ApplyResources(this._btLaunchInputAssistantRecordCondition, "_btLaunchInputAssistantRecordCondition");
            this._btLaunchInputAssistantRecordCondition.Name = "_btLaunchInputAssistantRecordCondition";
            this._btLaunchInputAssistantRecordCondition.Click += new EventHandler(this._btLaunchInputAssistantRecordCondition_Click);
            // 
            // _comboBoxResolution
            // 
            resources.ApplyResources(this._comboBoxResolution, "_comboBoxResolution");
            this._comboBoxResolution.DisplayMember = "1";
            this._comboBoxResolution.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboBoxResolution.Items.AddRange(new object[] {
                resources.GetString("_comboBoxResolution.Items"),
                resources.GetString("_comboBoxResolution.Items1")});
            this._comboBoxResolution.Name = "_comboBoxResolution";
            this.m_tt.SetToolTip(this._comboBoxResolution, resources.GetString("_comboBoxResolution.ToolTip"));
            this._comboBoxResolution.ValueMember = "1";
            this._comboBoxResolution.SelectedIndexChanged += new EventHandler(this._comboBoxResolution_SelectedIndexChanged);
            // 
            // _labelResolution
            // 
            resources.ApplyResources(this._labelResolution, "_labelResolution");
            this._labelResolution.Name = "_labelResolution";
            // 
            // _checkBoxAutostart
            // 
            resources.ApplyResources(this._checkBoxAutostart, "_checkBoxAutostart");
            this._checkBoxAutostart.Name = "_checkBoxAutostart";
            this.m_tt.SetToolTip(this._checkBoxAutostart, resources.GetString("_checkBoxAutostart.ToolTip"));
            this._checkBoxAutostart.UseVisualStyleBackColor = true;
            this._checkBoxAutostart.CheckedChanged += new EventHandler(this._checkBoxAutostart_CheckedChanged);
            // 
            // _tbPostTrigger
            // 
            this._tbPostTrigger.AllowNegativeValues = false;
            resources.ApplyResources(this._tbPostTrigger, "_tbPostTrigger");
            this._tbPostTrigger.Name = "_tbPostTrigger";
            this.m_tt.SetToolTip(this._tbPostTrigger, resources.GetString("_tbPostTrigger.ToolTip"));
            this._tbPostTrigger.TextChanged += new EventHandler(this._tbPostTrigger_TextChanged);
            // 
            // _labelRecordCondition
            // 
            resources.ApplyResources(this._labelRecordCondition, "_labelRecordCondition");
            this._labelRecordCondition.Name = "_labelRecordCondition";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _lblAutostart
            // 
            resources.ApplyResources(this._lblAutostart, "_lblAutostart");
            this._lblAutostart.Name = "_lblAutostart";
            // 
            // RecordSettingsControl
            // 
            this.Controls.Add(this._groupBoxRecordSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "RecordSettingsControl";
            this._groupBoxRecordSettings.ResumeLayout(false);
            this._groupBoxRecordSettings.PerformLayout();
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
        }

		/**
		 * Enable the control on the specified position in the user interface.
		 */
		public void SetEnabled(EditorPosition editorPosition, bool bEnable)
		{
			// Positions not listed here, such as Task or RecordCondition, are ignored.
			switch( editorPosition )
			{
                case EditorPosition.Trigger:
                    _cbEnableTrigger.Enabled = bEnable;
                    _lblEnableTrigger.Enabled = bEnable;
                    break;

				case EditorPosition.TriggerVariable :
					this._cbTriggerSignal.Enabled = bEnable;
					// The trigger-variable editor must already exist, so
					// InitializeTriggerVariableSelection has to run before this case is used.
					this._editorTriggerVariable.Control.Enabled = bEnable;
					// ReadOnly is kept in step with Enabled; ShowTriggerVariable relies on this
					// and lifts ReadOnly briefly to write its text.
					this._editorTriggerVariable.ReadOnly = !bEnable;
					this._btLaunchInputAssistantTrigger.Enabled = bEnable;
					break;

				case EditorPosition.TriggerEdge :
					this._cmbTriggerEdge.Enabled = bEnable;
					this._labelTriggerEdge.Enabled = bEnable;
					break;

				case EditorPosition.PostTrigger :
					this._tbPostTrigger.Enabled = bEnable;
					this._lbPostTrigger.Enabled = bEnable;
					this.m_lbPostTriggerDur.Enabled = bEnable;
					break;

				case EditorPosition.TriggerLevel :
					this._tbTriggerLevel.Enabled = bEnable;
					this._labelTriggerLevel.Enabled = bEnable;
					break;
			}
		}

		/**
		 * Show the control on the specified position in the user interface.
		 */
		public void SetVisible(EditorPosition editorPosition, bool bVisible)
		{
			// Handles more positions than SetEnabled, including the three dialog buttons and the
			// autostart row; positions not listed are ignored.
			switch( editorPosition )
			{
				case EditorPosition.Trigger :
                    _cbEnableTrigger.Visible = bVisible;
                    _lblEnableTrigger.Visible = bVisible;
                    break;

                case EditorPosition.TriggerVariable:
					this._cbTriggerSignal.Visible = bVisible;
					// The placeholder panel is hidden together with the editor it hosts, so its 3D
					// border does not stay on screen.
					this._panelTriggerVariable.Visible = bVisible;
					this._editorTriggerVariable.Control.Visible = bVisible;
					this._btLaunchInputAssistantTrigger.Visible = bVisible;
                    break;

				case EditorPosition.TriggerEdge :
					this._cmbTriggerEdge.Visible = bVisible;
					this._labelTriggerEdge.Visible = bVisible;
					break;

				case EditorPosition.PostTrigger :
					this._tbPostTrigger.Visible = bVisible;
					this._lbPostTrigger.Visible = bVisible;
					this.m_lbPostTriggerDur.Visible = bVisible;
					break;

				case EditorPosition.TriggerLevel :
					this._tbTriggerLevel.Visible = bVisible;
					this._labelTriggerLevel.Visible = bVisible;
					break;

				case EditorPosition.PersistentRecord :
					this._lblAutostart.Visible = bVisible;
					this._checkBoxAutostart.Visible = bVisible;
					break;

				case EditorPosition.CopyFromTrace :
					this._btCopyFromTrace.Visible = bVisible;
					break;

				case EditorPosition.TrendStorage :
					this._btTrendStorage.Visible = bVisible;
					break;

				case EditorPosition.AppearanceSetting :
					this._btAppearance.Visible = bVisible;
					break;
			}
		}

		/**
		 * Display error message for the erroneous value within the control on the specified position in the user interface.
		 *
		 * @param stErrorMsg error message reporting the error(s)
		 */
		public void ShowError(EditorPosition editorPosition, string stErrorMsg)
		{
			// For the two IEC editors the error icon is attached to the placeholder panel rather
			// than to the editor. Every icon is placed left of its control; positions not listed
			// are ignored.
			switch( editorPosition )
			{
				case EditorPosition.Task :
					this._errorProvider.SetError(_cmbTask, stErrorMsg);
					this._errorProvider.SetIconAlignment(_cmbTask, ErrorIconAlignment.MiddleLeft);
					break;

				case EditorPosition.TriggerVariable :
					this._errorProvider.SetError(_panelTriggerVariable, stErrorMsg);
					this._errorProvider.SetIconAlignment(_panelTriggerVariable, ErrorIconAlignment.MiddleLeft);
					break;

				case EditorPosition.TriggerLevel :
					this._errorProvider.SetError(_tbTriggerLevel, stErrorMsg);
					this._errorProvider.SetIconAlignment(_tbTriggerLevel, ErrorIconAlignment.MiddleLeft);
					break;

				case EditorPosition.PostTrigger :
					this._errorProvider.SetError(_tbPostTrigger, stErrorMsg);
					this._errorProvider.SetIconAlignment(_tbPostTrigger, ErrorIconAlignment.MiddleLeft);
					break;

				case EditorPosition.RecordCondition :
					this._errorProvider.SetError(_panelRecordCondition, stErrorMsg);
					this._errorProvider.SetIconAlignment(_panelRecordCondition, ErrorIconAlignment.MiddleLeft);
					break;
			}
		}

        /**
		 * Display the trigger signal.
		 *
		 * @param eSignal trigger signal
		 */
		public void ShowSignal(ESignal eSignal)
		{
			// Converts the enum straight to an index, so ESignal numbering must match the order of
			// the two combo items from the resources.
			this._bFromController = true;

			try
			{
				// Setting SelectedIndex raises SelectedIndexChanged synchronously. Because the
				// flag is set, that handler skips the listener and the controller does not get its
				// own value back.
				this._cbTriggerSignal.SelectedIndex = (int)eSignal;
			}
			finally
			{
				// Resetting in finally keeps the flag from staying true if the index assignment
				// throws, which would otherwise block all later user edits.
				this._bFromController = false;
			}
		}

		/**
		 * Initializes the selection of the trigger variable.
		 */
		public void InitializeTriggerVariableSelection( IInputAssistantCategory[] inputAssistantCategories,
													    IntelliSenseItemsCallback callback )
		{
			// Creates the editor only once; later calls keep the first editor and ignore the
			// categories and callback they pass.
			if( null == this._editorTriggerVariable )
			{
				this._editorTriggerVariable =
                    Utils.CreateIECEditor( this._panelTriggerVariable,
                                           new EventHandler( TriggerVariable_TextChanged ),
										   true,
										   inputAssistantCategories,
										   callback );
				// Routes key presses to OnKeyDown so F2 can open the input assistant.
				this._editorTriggerVariable.KeyDown += new KeyEventHandler(OnKeyDown);				
			}
		}

		/**
		 * Initializes the selection of the record condition.
		 * @param inputAssistantCategories input assistant categories to use for remote call 
		 * @param callback to use for remote call
		 */
		public void InitializeRecordConditionSelection( IInputAssistantCategory[] inputAssistantCategories,
														IntelliSenseItemsCallback callback )
		{
			// Same create-once rule as the trigger-variable editor; this editor is hosted in the
			// record-condition panel.
			if( null == this._editorRecordCondition )
			{
                this._editorRecordCondition =
                    Utils.CreateIECEditor( this._panelRecordCondition,
                                           new EventHandler( RecordCondition_TextChanged ),
											true,
											inputAssistantCategories,
											callback );
				this._editorRecordCondition.KeyDown += new KeyEventHandler(OnKeyDown);
			}
		}

		/**
		 * Display the value which indicates, if the trigger is activated.
		 *
		 * @param bEnabled <code>true</code> if the trigger must be activated the next time, the trace configuration is downloaded,
		 *                 <code>false</code> otherwise
		 */
		public void ShowTriggerEnabled(bool bEnabled)
		{
			// The flag is set here, but _cbEnableTrigger_CheckedChanged does not consult it; the
			// new state reaches the listener whatever the source.
			this._bFromController = true;
			try
			{
				this._cbEnableTrigger.Checked = bEnabled;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the trigger signal.
		 *
		 * @param eSignal trigger signal
		 */
		public void ShowTriggerSignal(ESignal eSignal)
		{
			this._bFromController = true;
            try
			{
                // Unlike ShowSignal, this maps by value: ESignal.Parameter selects item 1, and
                // every other signal selects item 0.
                if (ESignal.Parameter == eSignal)
                {
                    this._cbTriggerSignal.SelectedIndex = 1;
                }
                else
                {
                    this._cbTriggerSignal.SelectedIndex = 0;
                }
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the trigger variable.
		 *
		 * @param stVariable name of the trigger variable
		 */
		public void ShowTriggerVariable(string stVariable)
		{
			this._bFromController = true;

			try
			{
                // ReadOnly is lifted only for the write and then restored. A value pushed while
                // SetEnabled has disabled the editor still shows, and the disabled state survives.
                bool tmpReadOnly = this._editorTriggerVariable.ReadOnly;
                this._editorTriggerVariable.ReadOnly = false;
				this._editorTriggerVariable.Text = stVariable;
                this._editorTriggerVariable.ReadOnly = tmpReadOnly;
            }
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the trigger level.
		 *
		 * @param stValue trigger level
		 */
		public void ShowTriggerLevel(string stValue)
		{
			this._bFromController = true;
			try
			{
				this._tbTriggerLevel.Text = stValue;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the record condition.
		 *
		 * @param stVariable condition
		 */
		public void ShowRecordCondition(string stVariable)
		{
			this._bFromController = true;

			try
			{
				// The record-condition editor must already exist, since
				// InitializeRecordConditionSelection creates it.
				this._editorRecordCondition.Text = stVariable;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the autostart option.
		 *
		 * @param bAutostart <code>true</code> if if the trace is started when the configuration is downloaded,
		 *                   <code>false</code> if it must be started manually
		 */
		public void ShowAutostartOption(bool bAutostart)
		{
			this._bFromController = true;
			try
			{
				this._checkBoxAutostart.Checked = bAutostart;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the comment.
		 *
		 * @param stComment comment
		 */
		public void ShowComment(string stComment)
		{
			this._bFromController = true;
			try
			{
				this._tbComment.Text = stComment;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the trigger edges.
		 *
		 * @param triggerEdges trigger edges
		 */
		public void ShowTriggerEdges(System.Collections.Generic.ICollection<TriggerEdge> triggerEdges)
		{
			this._bFromController = true;

			try
			{
				// Clearing removes the current selection, so a ShowTriggerEdge call is needed
				// afterwards to select an edge again.
				this._cmbTriggerEdge.Items.Clear();
				foreach( TriggerEdge eTriggerEdge in triggerEdges )
				{
					string stTriggerEdge = Utils.GetLocalizedName(eTriggerEdge);
					// An edge with no localized name or no icon is skipped and gets no combo item.
					if( !string.IsNullOrEmpty(stTriggerEdge) )
					{
						Icon ic = Utils.GetIcon(eTriggerEdge);
						if( null != ic )
						{
							// The edge value is stored as the item's tag; the handlers still
							// convert by index, not by tag.
							IconComboBoxItem cbItem = new IconComboBoxItem(stTriggerEdge, ic, eTriggerEdge);
							this._cmbTriggerEdge.Items.Add(cbItem);
						}
					}
				}
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the trigger edge.
		 *
		 * @param eTriggerEdge trigger edge
		 */
		public void ShowTriggerEdge(TriggerEdge eTriggerEdge)
		{
			this._bFromController = true;
			try
			{
				// Maps enum value to index: value 1 selects index 0, and with three items value 3
				// selects index 2. A value of 0 or below, or above the item count, clears the
				// selection (-1).
				int iIndex = (int)eTriggerEdge;
				if(   ( 0 < iIndex )
				   && ( iIndex <= this._cmbTriggerEdge.Items.Count )
				  )
				{
					// values are numbered beginning from 1, but the indices of the items are beginning from 0 !!!!
					this._cmbTriggerEdge.SelectedIndex = iIndex - 1;
				}
				else
				{
					this._cmbTriggerEdge.SelectedIndex = -1;
				}
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the resolution.
		 *
		 * @param eResolution resolution
		 */
		public void ShowResolution(Resolution eResolution)
		{
			this._bFromController = true;
			try
			{
				// The enum value is used directly as the index into the two resource-loaded items.
				this._comboBoxResolution.SelectedIndex = (int)eResolution;
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display all defined tasks.
		 *
		 * @param allTasks all tasks currently defined in task configuration
		 */
		public void ShowTasks(ICollection<ITaskWrapper> allTasks)
		{
			this._bFromController = true;
			try
			{
				// A null collection leaves the list empty; the same task icon is loaded once and
				// shared by every item.
				this._cmbTask.Items.Clear();
				if( null != allTasks )
				{
					System.Drawing.Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
																							"PELTELOR.ElreVia.VisualElem.Resources.TaskSmall.ico");
					foreach( ITaskWrapper task in allTasks )
					{
						IconComboBoxItem tic = new IconComboBoxItem(task.Name, icon, task);
						this._cmbTask.Items.Add(tic);
					}
				}
			}
			finally
			{
				this._bFromController = false;
			}
		}

		/**
		 * Display the task selected in the task drop down list.
		 */
		public void ShowTask(ITaskWrapper task)
		{
			this._bFromController = true;
			try
			{
				// Linear search by task name: items that are not IconComboBoxItem, or whose tag is
				// not an ITaskWrapper, are stepped over. If no name matches, the current selection
				// is left as it was.
				bool bFoundTask = false;
				int iIndex = 0;
				while(!bFoundTask && (iIndex < this._cmbTask.Items.Count))
				{
					IconComboBoxItem item = this._cmbTask.Items[iIndex] as IconComboBoxItem;
					if (item == null)
					{
						iIndex++;
						continue;
					}

					ITaskWrapper itemTask = item.Tag as ITaskWrapper;
					if (itemTask == null)
					{
						iIndex++;
						continue;
					}

					// string.Equals here is an ordinal, case-sensitive comparison, so names
					// differing only in case do not match.
					bFoundTask = itemTask.Name.Equals(task.Name);
					if(!bFoundTask)
					{
						iIndex++;
					}
				}

				// select the specified task in combo box if it is available
				if(bFoundTask)
				{
					this._cmbTask.SelectedIndex = iIndex;
				}
			}
			finally
			{
				this._bFromController = false;
			}
		}

        /**
		 * Display the value for the post trigger option.
		 *
		 * @param uiValue value for the post trigger option
		 */
        public void ShowPostTrigger(uint uiValue)
        {
            this._bFromController = true;
            try
            {
                // The uint is written as plain decimal digits, for example 100 becomes "100".
                this._tbPostTrigger.Text = uiValue.ToString();
            }
            finally
            {
                this._bFromController = false;
            }
        }


        public void ShowBufferDuration(string stDuration)
        {
            // Sets no flag, because a label's text change fires no handler that reaches the
            // listener.
            this.m_lbPostTriggerDur.Text = stDuration;
        }

		/**
		 * Catches changes of the autostart option.
		 *
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _checkBoxAutostart_CheckedChanged(object sender, EventArgs e)
		{
			// Same pattern as all value handlers: forward only changes made by the user and only
			// when a controller exists.
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.AutostartOptionChanged(this._checkBoxAutostart.Checked);
			}
		}

		/**
		 * Catches changes of the comment.
		 *
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _tbComment_TextChanged(object sender, System.EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.CommentChanged(this._tbComment.Text);
			}
		}

		/**
		 * Triggers change of trigger edge after change in the GUI.
		 */
		private void _cbTriggerEdge_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// Maps index to enum, the reverse of ShowTriggerEdge: index 0 sends edge value 1.
				// With no selection the index is -1, which sends value 0.
				this._recordSettingsControlViewListener.TriggerEdgeChanged((TriggerEdge)(this._cmbTriggerEdge.SelectedIndex + 1));
			}
		}

		/**
		 * Triggers change of resolution after change in the GUI.
		 */
		private void _comboBoxResolution_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// The index is cast directly, so item order must follow the Resolution numbering.
				Resolution eResolution = (Resolution)(this._comboBoxResolution.SelectedIndex);
				this._recordSettingsControlViewListener.ResolutionChanged(eResolution);
			}
		}

		/**
		 * Triggers change of trigger variable.
		 */
		private void TriggerVariable_TextChanged(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// Leading and trailing blanks are removed before the variable name is forwarded.
				this._recordSettingsControlViewListener.TriggerVariableChanged(this._editorTriggerVariable.Text.Trim());
			}
		}

		/**
		 * Triggers change of trigger level.
		 */
		private void TriggerLevel_TextChanged(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.TriggerLevelChanged(this._tbTriggerLevel.Text.Trim());
			}
		}

		/**
		 * Triggers change of record condition.
		 */
		private void RecordCondition_TextChanged(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.RecordConditionChanged(this._editorRecordCondition.Text.Trim());
			}
		}

		/**
		 * Triggers change of task.
		 */
		private void _cmbTask_SelectedIndexChanged(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// With no selection SelectedItem is null and nothing is sent. A tag that is not an
				// ITaskWrapper is passed on as null.
				IconComboBoxItem eSelectedTask = this._cmbTask.SelectedItem as IconComboBoxItem;
				if(null != eSelectedTask)
				{
					ITaskWrapper selectedTask = eSelectedTask.Tag as ITaskWrapper;
					this._recordSettingsControlViewListener.TaskChanged(selectedTask);
				}
			}
		}

		/**
		 * Processes the click event of the input assistant launch button of trigger variable selection.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _btLaunchInputAssistantTrigger_Click(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// The control passes itself so the listener has an owner window for the input
				// assistant.
				this._recordSettingsControlViewListener.LauchInputAssistant(this, EKindOfVariable.TriggerVariable);
			}
		}

		/**
		 * Processes the click event of the input assistant launch button of record condition selection.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _btLaunchInputAssistantRecordCondition_Click(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.LauchInputAssistant(this, EKindOfVariable.RecordCondition);
			}
		}

		/**
		 * Processes the KeyDown events of the controls
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// button must be enabled, otherwise input assistant must not be started    		   
			EKindOfVariable kindOfVariable = EKindOfVariable.Undefined;
			// The kind stays Undefined when the key comes from another sender or the matching
			// assistant button is disabled. This ties keyboard access to the same enabled state
			// SetEnabled sets for the button.
			if( ( sender == this._editorTriggerVariable ) && this._btLaunchInputAssistantTrigger.Enabled )
			{
				kindOfVariable = EKindOfVariable.TriggerVariable;
			}
			else if( ( sender == this._editorRecordCondition ) && this._btLaunchInputAssistantRecordCondition.Enabled )
			{
				kindOfVariable = EKindOfVariable.RecordCondition;
			}

			// Called for every key press in either editor, including those where the kind is
			// Undefined.
			this._recordSettingsControlViewListener.BeforeVariableSelection( kindOfVariable );

			// F2 is marked handled even when no assistant is launched, so the editor never
			// processes it further.
			if( Keys.F2 == e.KeyCode )
			{
				// F2-key: launch input assistant, if it is enabled for specified editor
				if((EKindOfVariable.Undefined != kindOfVariable) && ( null != this._recordSettingsControlViewListener ) )
				{
					this._recordSettingsControlViewListener.LauchInputAssistant(this, kindOfVariable );
				}

				// otherwise do nothing
				e.Handled = true;
			}
		}

		/**
		 * Processes the selection changes of the trigger signal.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _cbTriggerSignal_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
                // The index is cast directly to ESignal, so item order must follow ESignal
                // numbering.
                ESignal eSignal = (ESignal)_cbTriggerSignal.SelectedIndex;
				this._recordSettingsControlViewListener.TriggerSignalChanged(eSignal);
			}
		}

		/**
		 * Processes the value changes of the post trigger option.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _tbPostTrigger_TextChanged(object sender, System.EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				// Only trimmed text is forwarded; turning it into a number is left to the
				// listener.
				this._recordSettingsControlViewListener.PostTriggerChanged(this._tbPostTrigger.Text.Trim());
			}
		}

		/**
		 * Processes the value changes of the trigger level option.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _tbTriggerLevel_TextChanged(object sender, EventArgs e)
		{
			if( !this._bFromController && ( null != this._recordSettingsControlViewListener ) )
			{
				this._recordSettingsControlViewListener.TriggerLevelChanged(this._tbTriggerLevel.Text.Trim());
			}
		}

		/**
		 * Opens the advanced dialog when the corresponding button is clicked.
		 *
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _btAdvanced_Click(object sender, EventArgs e)
		{
			// Button clicks come only from the user, so unlike the value handlers this one does
			// not check _bFromController.
			if( null != this._recordSettingsControlViewListener )
			{
				this._recordSettingsControlViewListener.OpenAdvancedSettingsDialog(this);
			}
		}

		/**
		 * Opens the dialog to edit trace patterns.
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _btAppearance_Click(object sender, System.EventArgs e)
		{
			if( null != this._recordSettingsControlViewListener )
			{
				this._recordSettingsControlViewListener.OpenAppearanceDialog(this);
			}
		}

		/**
		 * Copies interval and signals of the selected trace in the trace list.
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _btCopyFromTrace_Click(object sender, EventArgs e)
		{
			if(null != this._recordSettingsControlViewListener )
			{
				this._recordSettingsControlViewListener.CopyFromTrace(this);
			}
		}

		/// <summary>
		/// Filters keys in the trigger-level box: editing and navigation keys, top-row digits,
		/// keypad digits and the decimal-point and minus keys pass. Everything else is dropped; for
		/// example, A (KeyValue 65) fails every check and is suppressed.
		/// </summary>
		private void _tbTriggerLevel_KeyDown(object sender, KeyEventArgs e)
		{
			bool bIsValid = (Keys.Back == e.KeyCode) || (Keys.Left == e.KeyCode) || (Keys.Right == e.KeyCode) || (Keys.Home == e.KeyCode)
				|| (Keys.End == e.KeyCode) || (Keys.Delete == e.KeyCode);
			if (!bIsValid)
			{
				// check if it is a number key (not a numpad key)
				bIsValid = (48 <= e.KeyValue) && (e.KeyValue <= 57);
			}
			if (!bIsValid)
			{
				// check if it is a number key on the numpad
				bIsValid = (96 <= e.KeyValue) && (e.KeyValue <= 105);
			}
			if (!bIsValid)
			{
				// check if it is one of the keys for a decimal point or a minus sign
				bIsValid = (190 == e.KeyValue) || (188 == e.KeyValue) || (189 == e.KeyValue);
			}

			if (!bIsValid)
			{
				// suppress the key
				e.SuppressKeyPress = true;
				// SuppressKeyPress also stops the matching KeyPress, so no character is inserted.
				e.Handled = true;
			}
		}

		/**
		 * Change if the trigger has to be activated or not.
		 *
		 * @param sender event sender
		 * @param e arguments of the event
		 */
		private void _cbEnableTrigger_CheckedChanged(object sender, EventArgs e)
		{
			if( null != this._recordSettingsControlViewListener )
			{
				// Forwards the new checked state each time it changes, including changes made by
				// ShowTriggerEdge's sibling ShowTriggerEnabled.
				this._recordSettingsControlViewListener.TriggerEnabledChanged(this._cbEnableTrigger.Checked);
			}
		}

		/**
		 * Opens the dialog for trend storage settings.
		 * @param sender event sender
		 * @param e event arguments
		 */
		private void _btTrendStorage_Click(object sender, System.EventArgs e)
		{
			if( null != this._recordSettingsControlViewListener )
			{
				// Opens the trend-storage dialog with this control as owner.
				this._recordSettingsControlViewListener.OpenTrendStorageDialog(this);
			}
		}
		#endregion

		/// <summary>
		/// Created on first request to LayoutEngine and then reused for all later layout passes.
		/// </summary>
		private RecordSettingsControlLayoutEngine _layoutEngine;

		/// <summary>
		/// WinForms asks this property for the engine on each layout. Returning the cached instance
		/// keeps the scale factors read when it was first built.
		/// </summary>
		public override LayoutEngine LayoutEngine
		{
			get
			{
				if (null == this._layoutEngine)
				{
					this._layoutEngine = new RecordSettingsControlLayoutEngine();
				}
				return this._layoutEngine;
			}
		}

		/// <summary>
		/// Static scanner and parser from the language model manager, created once when the type is
		/// initialized and shared by all instances.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        private static IParser2 s_parser = APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as IParser2;

		#region RecordSettingsControlLayoutEngine class

		/// <summary>
		/// Positions every child control by hand. Label widths are measured from text, and all
		/// fixed sizes are scaled by the form scaling factors so the panel follows the display DPI.
		/// </summary>
		private class RecordSettingsControlLayoutEngine : LayoutEngine
		{
			private float _fScaleFactorX;
			private float _fScaleFactorY;

			internal RecordSettingsControlLayoutEngine()
			{
				// Scale factors are read once here, so a later change in scaling needs a new
				// engine instance.
				System.Drawing.SizeF scaleFactors = ScalingMeasuringForm.ScalingFactors;

				this._fScaleFactorX = scaleFactors.Width;
				this._fScaleFactorY = scaleFactors.Height;
			}

			private int ScaleHorizontally(int iWidth)
			{
				// The cast truncates: at a factor of 1.25, 14 becomes 17 (17.5 rounded down).
				return (int)(iWidth * this._fScaleFactorX);
			}

			private int ScaleVertically(int iHeight)
			{
				return (int)(iHeight * this._fScaleFactorY);
			}

			private Size GetMaxTextSize(Control control, Size currMaxSize)
			{
				// Grows the running maximum with this control's rendered text size in its own
				// font.
				Size textSize = TextRenderer.MeasureText(control.Text, control.Font);
				int iMaxWidth = Math.Max(currMaxSize.Width, textSize.Width);
				int iMaxHeight = Math.Max(currMaxSize.Height, textSize.Height);

				return new Size(iMaxWidth, iMaxHeight);
			}

			/// <summary>
			/// Lays out one row after another: trigger enable, signal and variable, edge, post
			/// trigger, level, task, record condition and comment label move down from the top. The
			/// button row is pinned near the bottom, with autostart and resolution stacked above
			/// it, and the comment box fills the gap between them.
			/// </summary>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
                // get control instance
                RecordSettingsControl editorRecSettingsControl = (RecordSettingsControl)container;

                // determine measures
				Size maxTextSizeLabel = Size.Empty;
                // The label column width is the widest text among these four labels; every other
                // label in the column is given the same width.
                maxTextSizeLabel = GetMaxTextSize(editorRecSettingsControl._lblEnableTrigger, maxTextSizeLabel);
				maxTextSizeLabel = GetMaxTextSize(editorRecSettingsControl._lbPostTrigger, maxTextSizeLabel);
				maxTextSizeLabel = GetMaxTextSize(editorRecSettingsControl._labelRecordCondition, maxTextSizeLabel);
				maxTextSizeLabel = GetMaxTextSize(editorRecSettingsControl._lblAutostart, maxTextSizeLabel);

				int iLabelTextWidth = maxTextSizeLabel.Width;
				int iLabelTextHeight = maxTextSizeLabel.Height;

				Size maxTextSizeButton = Size.Empty;
				maxTextSizeButton = GetMaxTextSize(editorRecSettingsControl._btAppearance, maxTextSizeButton);
				maxTextSizeButton = GetMaxTextSize(editorRecSettingsControl._btAdvanced, maxTextSizeButton);
				maxTextSizeButton = GetMaxTextSize(editorRecSettingsControl._btCopyFromTrace, maxTextSizeButton);

				// Each button is as wide as the widest of the three button texts plus padding: at
				// scale 1, a text width of 80 gives 80 + 2*5 = 90.
				int iButtonWidth = maxTextSizeButton.Width + 2 * ScaleVertically(5);
				int iButtonHeight = ScaleVertically(24);
				int iLabelTextYOffset = iLabelTextHeight + ScaleVertically(2);
				int iLabelOffsetX = ScaleHorizontally(14);
				int iFieldsOffsetX = ScaleHorizontally(6);
				int iCheckBoxHeight = ScaleVertically(21);
				int iLineHeight = ScaleVertically(21);
				int iTriggerLevelWidth = ScaleHorizontally(250);
				int iTextFieldWidth = ScaleVertically(21);
				int iComboBoxWidth = ScaleVertically(106);
				int iLineOffsetY = ScaleVertically(5);
				int iDownloadCheckboxWidth = ScaleHorizontally(8);
				int iInputAssistantButtonHeight = ScaleVertically(21);
				int iInputAssistantButtonWidth = ScaleHorizontally(24);

				// Left edge of the field column: at scale 1 with a label width of 100, it is 14 +
				// 100 + 8 = 122.
				int iHorizFieldsOffset = iLabelOffsetX + iLabelTextWidth + iDownloadCheckboxWidth;
				// Row pitch: at scale 1, max(21, 21) + 5 = 26 pixels between row tops.
				int iVertFieldsOffset = Math.Max(iTextFieldWidth, iLineHeight) + iLineOffsetY;
				int iGroupBorderXGap = ScaleVertically(10);

				int iConfigControlWidth = editorRecSettingsControl.Bounds.Width;
				// The caption height is subtracted so the bottom button row stays inside the
				// visible area.
				int iConfigControlHeight = editorRecSettingsControl.Bounds.Height - SystemInformation.CaptionHeight;

				// The first row starts one checkbox height below the top, leaving room for the
				// group box caption.
				int iYPos = iCheckBoxHeight;								// vertical position

				editorRecSettingsControl._groupBoxRecordSettings.Bounds =
                    new Rectangle(ScaleHorizontally(1),
								  0,
								  iConfigControlWidth,
								  editorRecSettingsControl.Bounds.Height);

                editorRecSettingsControl._lblEnableTrigger.Bounds =
					new Rectangle(iLabelOffsetX, iYPos,
								  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._cbEnableTrigger.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iLabelTextYOffset, iLabelTextYOffset);
				iYPos += iVertFieldsOffset;

                editorRecSettingsControl._cbTriggerSignal.Bounds =
					new Rectangle(iLabelOffsetX, iYPos,
								  iLabelTextWidth, iCheckBoxHeight);

                editorRecSettingsControl._panelTriggerVariable.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth,
								  iLineHeight);

                editorRecSettingsControl._btLaunchInputAssistantTrigger.Bounds =
					new Rectangle(iHorizFieldsOffset + iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth + iDownloadCheckboxWidth,
								  iYPos,
								  iInputAssistantButtonWidth, iInputAssistantButtonHeight);
                // The editor exists only after InitializeTriggerVariableSelection; when it does,
                // it is given the panel's bounds.
                if (editorRecSettingsControl._editorTriggerVariable != null)
                {
                    editorRecSettingsControl._editorTriggerVariable.Bounds = editorRecSettingsControl._panelTriggerVariable.Bounds;
                }

				iYPos += iVertFieldsOffset;

                editorRecSettingsControl._labelTriggerEdge.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._cmbTriggerEdge.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iComboBoxWidth, iLineHeight);
				iYPos += iVertFieldsOffset;

                editorRecSettingsControl._lbPostTrigger.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iTextFieldWidth - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._tbPostTrigger.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iComboBoxWidth, iTextFieldWidth);

                editorRecSettingsControl.m_lbPostTriggerDur.Bounds =
					new Rectangle(iHorizFieldsOffset + iComboBoxWidth + iDownloadCheckboxWidth,
                                  iYPos + Math.Max(0, iTextFieldWidth - iLabelTextHeight),
								  iComboBoxWidth, iLabelTextHeight);
				iYPos += iVertFieldsOffset;

                editorRecSettingsControl._labelTriggerLevel.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._tbTriggerLevel.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iComboBoxWidth, iTextFieldWidth);
				iYPos += iVertFieldsOffset;

                editorRecSettingsControl._TaskLabel.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._cmbTask.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth,
								  iLineHeight);
				iYPos += iVertFieldsOffset;
				
				// record condition
                editorRecSettingsControl._labelRecordCondition.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._panelRecordCondition.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth,
								  iTextFieldWidth);
                if (editorRecSettingsControl._editorRecordCondition != null)
                {
                    editorRecSettingsControl._editorRecordCondition.Bounds = editorRecSettingsControl._panelRecordCondition.Bounds;
                }

                editorRecSettingsControl._btLaunchInputAssistantRecordCondition.Bounds =
					new Rectangle(iHorizFieldsOffset + iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth + iDownloadCheckboxWidth,
								  iYPos,
								  iInputAssistantButtonWidth, iInputAssistantButtonHeight);
				iYPos += iVertFieldsOffset;
				// record condition finished
				
                editorRecSettingsControl._lbComment.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

				// The top of the comment box is remembered here; its height is known only after
				// the bottom rows are placed.
				int iCommentYPos = iYPos;								// upper coordinate of comment editor
				// From here positions are computed upward from the bottom of the control.
				iYPos = iConfigControlHeight - iCheckBoxHeight;			// upper coordinate of the button row

				int iCurrentXPos = iLabelOffsetX;						// left coordinate of appearance button

                editorRecSettingsControl._btAppearance.Bounds =
					new Rectangle(iCurrentXPos, iYPos,
								  iButtonWidth, iButtonHeight);

				// The buttons sit left to right, each one button width plus one gap after the
				// previous.
				iCurrentXPos += iButtonWidth + iDownloadCheckboxWidth;  // left coordinate of advanced button

                editorRecSettingsControl._btAdvanced.Bounds =
					new Rectangle(iCurrentXPos, iYPos,
								  iButtonWidth, iButtonHeight);

				iCurrentXPos += iButtonWidth + iDownloadCheckboxWidth; // left coordinate of copy-from-trace button

                editorRecSettingsControl._btCopyFromTrace.Bounds =
					new Rectangle(iCurrentXPos, iYPos,
								  iButtonWidth, iButtonHeight);


				// The autostart row goes one row pitch above the buttons, and resolution another
				// pitch above that.
				iYPos -= iVertFieldsOffset;

                editorRecSettingsControl._lblAutostart.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos, 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._checkBoxAutostart.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iLabelTextYOffset, iLabelTextYOffset);

				iYPos -= iVertFieldsOffset;

                editorRecSettingsControl._labelResolution.Bounds =
                    new Rectangle(iLabelOffsetX, 
                                  iYPos + Math.Max(0, iLineHeight - iLabelTextHeight), 
                                  iLabelTextWidth, iLabelTextHeight);

                editorRecSettingsControl._comboBoxResolution.Bounds =
					new Rectangle(iHorizFieldsOffset, iYPos,
								  iComboBoxWidth, iLineHeight);


                // The comment box fills the space down to the resolution row, less a 5-pixel gap.
                // For example, with a comment top of 200 and resolution at 320, the height is 320
                // - 200 - 5 = 115.
                editorRecSettingsControl._tbComment.Bounds =
					new Rectangle(iHorizFieldsOffset, iCommentYPos,
								  iConfigControlWidth - iHorizFieldsOffset - iInputAssistantButtonWidth - 3 * iDownloadCheckboxWidth,
								  iYPos - iCommentYPos - iLineOffsetY);

				// Returning false tells the parent that this layout does not require the parent to
				// lay out again.
				return false;
			}
		}

		#endregion
	}
}
