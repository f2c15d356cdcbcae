/*
 * Shows a modal dialog for creating or editing one breakpoint of an application. A breakpoint is
 * either a code breakpoint, chosen by POU and position, or a data breakpoint on a variable
 * expression. Each can carry a condition, a hit-count rule, a task filter, and code to execute
 * with a log message. The caller must run the four-argument Initialize before showing the dialog,
 * because OnLoad throws without it. OnLoad fills the POU and task lists, probes device and
 * language-model support to set three feature flags, and copies any preselected breakpoint into
 * the controls. Most handlers end in UpdateControlStates, and the OK handler validates the input,
 * asks the breakpoint manager for a new breakpoint and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Storages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ImplementationObject;


namespace PELTELOR.ElreVia.Breakpoints
{
    #region class BreakpointDialog
    /// <summary>
    /// Associates two online help topics with the dialog through attributes.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_new_breakpoint.htm")]
    [AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/New_Breakpoint.htm")]
    public class BreakpointDialog : Form
    {

        #region Variables

        /// <summary>
        /// Application the breakpoint belongs to, set by Initialize; a null value here means
        /// Initialize has not run yet, and OnLoad checks exactly that.
        /// </summary>
        private ObjectId _application = null;
        /// <summary>
        /// Starts as the preselected breakpoint cast to IBP6, so a breakpoint of another type
        /// becomes null and the dialog treats it as new. The OK handler replaces it with the newly
        /// created breakpoint.
        /// </summary>
        private IBP6 _bp = null;
        /// <summary>
        /// True when an existing breakpoint is edited; it hides the enable-immediately check box
        /// and skips choosing a start tab.
        /// </summary>
        private bool _bEditBreakpoint = false;
        /// <summary>
        /// Chooses between the data-breakpoint layout (data tab, no location tab, no POU list) and
        /// the code-breakpoint layout.
        /// </summary>
        private bool _bDataBreakpoint = false;
        /// <summary>
        /// Also serves as the fallback value stored in _nDataBPSize whenever the expression cannot
        /// be resolved or is larger than this limit.
        /// </summary>
        private int _nMaxDataBPSize = 0; //Number of Bytes which a Databreakpoint can monitor (from Devicedescription)
        /// <summary>
        /// Updated only by OnDataTextChanged, and passed unchanged to CreateDataBreakpoint when OK
        /// is pressed.
        /// </summary>
        private int _nDataBPSize = 0; //Number of bytes at this moment monitored by Databreakpoint
        /// <summary>
        /// The three feature flags below are computed once in OnLoad and only read afterwards, by
        /// UpdateControlStates.
        /// </summary>
        private bool _bConditionEnabled = false;
        private bool _bExecutionpointsEnabled = false;
        private bool _bBreakpointLoggingEnabled = false;

        /// <summary>
        /// Indices into _hitCountComboBox. They must match the order of the four resource strings
        /// added in InitializeComponent; note that MULTIPLE is 2 and GREATEROREQUAL is 3.
        /// </summary>
        private const int IDX_BREAKALWAYS = 0;
        private const int IDX_BREAKEQUAL = 1;
        private const int IDX_BREAKMULTIPLE = 2;
        private const int IDX_BREAKGREATEROREQUAL = 3;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.CheckBox _enableImmediatelyCheckBox;
        private static readonly Guid GUID_INTELLISENSEBUILDER = new System.Guid("{DA319510-D724-48b0-8081-EEF7095DF53D}");
        /// <summary>
        /// One provider instance shared by every dialog, handed to the code-to-execute editor in
        /// the constructor.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();
        /// <summary>
        /// Single-line editor for the condition, hosted in _panel on the condition tab.
        /// </summary>
        private ISingleLineIECTextEditor _conditionIntellisense = null;
        /// <summary>
        /// Single-line editor for the data expression, hosted in _panelData on the data tab.
        /// </summary>
        private ISingleLineIECTextEditor _dataIntellisense = null;
        /// <summary>
        /// Multi-line editor for the code to execute, hosted in the _tbCodeToExecute panel and
        /// backed by _stSnippetEditor.
        /// </summary>
        private IIECTextEditor _codeToExecIntellisense = null;
        /// <summary>
        /// Holds the ST code text (STContent) and the POU context (ObjectGuid) for the
        /// code-to-execute editor; the OK handler reads STContent from here.
        /// </summary>
        private STSnippetEditor _stSnippetEditor = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage _tabExecuteCode;
        private System.Windows.Forms.CheckBox _checkwp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _tbLogWhenHit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _lblLogWhenHit;
        private System.Windows.Forms.TabPage _tabLocation;
        private System.Windows.Forms.GroupBox _groupBoxLocation;
        private System.Windows.Forms.ComboBox _pouComboBox;
        private System.Windows.Forms.Label _pouLabel;
        private System.Windows.Forms.Label _outOfDateLabel;
        private System.Windows.Forms.Label _positionLabel;
        private System.Windows.Forms.ComboBox _positionComboBox;
        private System.Windows.Forms.TabPage _conditionTabPage;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.CheckBox _checkCondition;
        private System.Windows.Forms.GroupBox _hitCountGroupBox;
        private System.Windows.Forms.NumericUpDown _hitCountUpDown;
        private System.Windows.Forms.ComboBox _hitCountComboBox;
        private System.Windows.Forms.GroupBox _tasksGroupBox;
        private System.Windows.Forms.CheckedListBox _tasksCheckedListBox;
        private System.Windows.Forms.CheckBox _tasksCheckBox;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button _btInputHelp;
        private System.Windows.Forms.Panel _panelData;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        /// <summary>
        /// Despite its prefix, this is a Panel; the editor control added in the constructor is its
        /// Controls[0], which UpdateControlStates enables and disables.
        /// </summary>
        private System.Windows.Forms.Panel _tbCodeToExecute;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckedListBox _instancesListBox;
        private System.Windows.Forms.Label _lblActiveInstCount;

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the designer controls first, then embeds three editors into placeholder panels.
        /// Each editor takes the placeholder's bounds as they are at this point, so the designer
        /// layout must already be applied.
        /// </summary>
        public BreakpointDialog()
        {

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // condition tab 
            // - only enable if supported
            // - only enabled for V3.5.4.0 and higher
            // - removed if not supported
            if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.AutoLoadBPMRT))
                this._tabControl.Controls.Remove(this._conditionTabPage);

            #region intelliSense 
            // prepare intellisense input from eposCondition textfield
            this._conditionIntellisense = APEnvironment.CreateSingleLineIECTextEditor();
            // Every later line of the constructor dereferences this editor.
            Debug.Assert(this._conditionIntellisense != null);

            // Fills the placeholder panel at its current size.
            this._conditionIntellisense.Bounds = new System.Drawing.Rectangle(0, 0, this._panel.Bounds.Width, this._panel.Bounds.Height);
            this._conditionIntellisense.Font = this.Font;
            // Completion items come from EditorIntelliSenseItemsCallback, which resolves names in
            // the POU of the breakpoint.
            this._conditionIntellisense.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);

            // With the version-6 interface, Enter, Tab and Escape are not taken by the editor, so
            // they reach the dialog's Accept and Cancel buttons and tab navigation. Any key
            // pressed in the editor also ticks the condition check box.
            if (this._conditionIntellisense is ISingleLineIECTextEditor6)
            {
                (this._conditionIntellisense as ISingleLineIECTextEditor6).AcceptsEnter = false;
                (this._conditionIntellisense as ISingleLineIECTextEditor6).AcceptsTab = false;
                (this._conditionIntellisense as ISingleLineIECTextEditor6).AcceptsEscape = false;

                (this._conditionIntellisense as ISingleLineIECTextEditor6).KeyDown += new KeyEventHandler(this.BreakpointDialog_KeyDown);
            }

            // Keeps a reference to the hosted editor on the placeholder panel.
            this._panel.Tag = this._conditionIntellisense;
            this._panel.Controls.Add(this._conditionIntellisense.Control);
            // Focuses the embedded editor control.
            this._panel.Controls[0].Select();

            // prepare intellisense input from dataTextField
            this._dataIntellisense = APEnvironment.CreateSingleLineIECTextEditor();

            // dataIntellisense gets a watch-category for intellisense
            IInputAssistantCategory iaCategory = APEnvironment.CreateWatchVariablesInputAssistantCategory();
            // Limits the data editor's input assistant to the watch-variable category, the same
            // category the input-help button opens.
            this._dataIntellisense.InputAssistantCategories = new IInputAssistantCategory[] { iaCategory };

            //otherwise BackColor ist plattform specific
            this._dataIntellisense.BackColor = this.BackColor;

            this._dataIntellisense.Bounds = new System.Drawing.Rectangle(0, 0, this._panelData.Bounds.Width, this._panelData.Bounds.Height);
            this._dataIntellisense.Font = this.Font;
            this._dataIntellisense.ForeColor = this.ForeColor;
            // Completion for the data expression comes from the application's precompile context;
            // see DataIntelliSenseItemsCallback.
            this._dataIntellisense.SetIntelliSenseItemsCallback(DataIntelliSenseItemsCallback);

            (this._dataIntellisense as ISingleLineIECTextEditor6).TextChanged += new EventHandler(this.OnDataTextChanged);

            this._panelData.Tag = this._dataIntellisense;
            this._panelData.Controls.Add(this._dataIntellisense.Control);
            this._panelData.Controls[0].Select();
            #endregion

            #region new STEditor
            // Starts with Guid.Empty as its object; UpdateControlStates later points it at the
            // selected POU while code execution is enabled.
            this._stSnippetEditor = new STSnippetEditor(Guid.Empty, APEnvironment.CreateSTImplementationObject(), new LocalUniqueIdGenerator());

            this._codeToExecIntellisense = APEnvironment.CreateIECTextEditor();
            // Docking fills the panel; the explicit bounds give the same size before the first
            // layout pass.
            this._codeToExecIntellisense.Control.Dock = DockStyle.Fill;
            this._codeToExecIntellisense.Control.SetBounds(0, 0, this._tbCodeToExecute.Bounds.Width, this._tbCodeToExecute.Bounds.Height);
            this._codeToExecIntellisense.Control.Padding = new Padding(1);
            // A black back color with one pixel of padding shows as a thin frame around the
            // editor.
            this._codeToExecIntellisense.Control.BackColor = Color.Black;

            // Binds the editor to the snippet editor, which supplies and receives its text, with
            // complete monitoring mode.
            this._codeToExecIntellisense.Initialize(this._stSnippetEditor, null, null, BreakpointDialog.TEXT_DOCUMENT_PROVIDER, MonitoringMode.Complete, false);

            // Input assistance is turned on and precompile error display turned off only when the
            // editor implements the version-7 interface.
            if (this._codeToExecIntellisense is IIECTextEditor7)
            {
                (this._codeToExecIntellisense as IIECTextEditor3).EnableInputAssistant = true;
                (this._codeToExecIntellisense as IIECTextEditor6).ShowPrecompileErrors = false;
            }

            // Loads the snippet's current content, empty at this point, into the editor.
            this._codeToExecIntellisense.Reload();

            this._tbCodeToExecute.Tag = this._codeToExecIntellisense;
            this._tbCodeToExecute.Controls.Add(this._codeToExecIntellisense.Control);
            this._tbCodeToExecute.Controls[0].Select();
            #endregion

            //auto resizing bug: while resizing, the controls stay at the same position and start below the BreakpointDialog
            this.PerformLayout();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Typing into the condition editor ticks the condition box. Setting Checked raises
        /// _checkCondition_CheckedChanged, which runs UpdateControlStates while the box is checked,
        /// so the typed text is not cleared.
        /// </summary>
        void BreakpointDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (!this._checkCondition.Checked)
            {
                this._checkCondition.Checked = true;
            }
        }

        /// <summary>
        /// Initializes the dialog
        /// </summary>
        /// <param name="application">the application</param>
        /// <param name="preselectedBp">preselected breakpoint (optional, may be null)</param>
        /// <param name="bDataBreakpoint">whether it is a data breakpoint</param>
        /// <param name="bEditBreakpoint">whether the breakpoint is just being edited</param>
        internal void Initialize(ObjectId application, IBP preselectedBp, bool bDataBreakpoint , bool bEditBreakpoint)
        {
            // A null application is rejected at once, because every later step reads its handle
            // and GUID.
            if (application == null) throw new ArgumentNullException("application");
            _application = application;
            // A preselected breakpoint that is not an IBP6 becomes null here and is ignored from
            // then on.
            _bp = preselectedBp as IBP6;
            // The enable-immediately option only applies to new breakpoints; its checked state
            // still comes from the global default.
            this._enableImmediatelyCheckBox.Visible = !bEditBreakpoint;
            this._enableImmediatelyCheckBox.Checked = Common.EnableNewBreakpointsImmediately;
            _bEditBreakpoint = bEditBreakpoint;
            _bDataBreakpoint = bDataBreakpoint;
            // The limit is queried once per Initialize and later used by OnDataTextChanged to
            // bound _nDataBPSize.
            _nMaxDataBPSize = Common.GetDataBreakpointSize(application.ProjectHandle, application.ObjectGuid);

            if (this._bp != null)
            {
                // Ticking this box raises CheckedChanged, so UpdateControlStates already runs
                // here, before OnLoad has set the feature flags.
                if (this._bp.Watchpoint)
                {
                    this._checkwp.Checked = true;
                }
            }
            if (this._bp != null)
            {
                // Restores the condition by ticking the box and then filling the editor; with the
                // box ticked, UpdateControlStates leaves the text alone.
                if (!string.IsNullOrEmpty(this._bp.Condition))
                {
                    this._checkCondition.Checked = true;
                    this._conditionIntellisense.Text = this._bp.Condition;
                }
            }

            if (_bDataBreakpoint) // Data Breakpoint
            {
                // Data breakpoints have no code location, so the location tab is dropped; the
                // condition and execute-code tabs stay.
                _tabControl.TabPages.Remove(_tabLocation);
                // When editing a data breakpoint, _bp must be non-null here; its stored expression
                // seeds the data editor.
                if (_bEditBreakpoint && this._bp.Data != null) // Edit Breakpoint
                {
                    _dataIntellisense.Text = this._bp.Data;
                }
            }
            else
            {
                // Code breakpoints have no data expression, so the data tab is dropped.
                _tabControl.TabPages.Remove(_tabData);
            }

            // Only new breakpoints jump to the tab that needs input first; an edited breakpoint
            // opens on the first remaining tab.
            if (!_bEditBreakpoint)
            {
                if (_bDataBreakpoint)
                    _tabControl.SelectedTab = _tabData;
                else
                    _tabControl.SelectedTab = _tabLocation;
            }
        }

        /// <summary>
        /// Recomputes visibility and enabled states from the current control values and the three
        /// feature flags. It changes no breakpoint data except for clearing the condition text, so
        /// it can be called any number of times, and nearly every handler calls it.
        /// </summary>
        private void UpdateControlStates()
        {
            bool lmPendingCalls = false;
            
            // When the application's language model is not up to date, the instance list and count
            // are hidden and the out-of-date label is shown instead.
            bool isLMUpToDate = APEnvironment.LanguageModelMgr.IsUpToDate(_application.ObjectGuid, out lmPendingCalls);

            _outOfDateLabel.Visible = (!isLMUpToDate);
            _lblActiveInstCount.Visible = isLMUpToDate;
            _instancesListBox.Visible = isLMUpToDate;
            _instancesListBox.Enabled = isLMUpToDate;

            // The task list can only be edited while the task filter box is ticked.
            _tasksCheckedListBox.Enabled = _tasksCheckBox.Checked;
            // The hit-count number is hidden for "break always", because that choice sends a count
            // of 0.
            _hitCountUpDown.Visible = _hitCountComboBox.SelectedIndex != IDX_BREAKALWAYS;
            // OK is enabled by default; only a code breakpoint without a selected POU or position
            // disables it.
            _okButton.Enabled = true;

            if (_bDataBreakpoint) // Data Breakpoint
            {
                // Data breakpoints have no instance paths, so the list is disabled even when the
                // language model is current.
                _instancesListBox.Enabled = false;
            }
            else if (_pouComboBox.SelectedIndex < 0 || _positionComboBox.SelectedIndex < 0)
            {
                _okButton.Enabled = false;
            }

            // Unticking the box erases the condition text, so OK then sends an empty condition and
            // skips condition validation.
            if (!this._checkCondition.Checked)
            {
                this._conditionIntellisense.Text = string.Empty;
            }

            // The code and log controls work only when the user ticks _checkwp and the device
            // supports execution points. The log box also needs logging support; without it the
            // label shows a disabled note instead.
            if (this._checkwp.Checked && this._bExecutionpointsEnabled)
            {
                this._tbCodeToExecute.Enabled = true;
                this._tbCodeToExecute.Controls[0].Enabled = true;
                this._tbLogWhenHit.Enabled = this._bBreakpointLoggingEnabled;
                if (!this._bBreakpointLoggingEnabled)
                {
                    this._lblLogWhenHit.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointLoggingDisabled");
                }

                // The snippet's context follows the selected POU. It is Guid.Empty when no POU is
                // selected, which is always the case for data breakpoints, since their POU list is
                // never filled.
                ObjectId selectedOid = GetSelectedPOU();
                if (selectedOid != null)
                {
                    this._stSnippetEditor.ObjectGuid = selectedOid.ObjectGuid;
                }
                else
                {
                    this._stSnippetEditor.ObjectGuid = Guid.Empty;
                }
            }
            else
            {
                // Disabling does not clear the snippet or log text, and the OK handler still reads
                // both.
                this._tbCodeToExecute.Enabled = false;
                this._tbCodeToExecute.Controls[0].Enabled = false;
                this._tbLogWhenHit.Enabled = false;
            }
        }

        /// <summary>
        /// Has no effect; the dialog is set up through the four-argument Initialize.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }

        /// <summary>
        /// Returns the breakpoint created by the dialog
        /// May be null of no breakpoint has been created.
        /// </summary>
        internal IBP Breakpoint
        {
            // Before OK this returns the preselected breakpoint (or null); after a successful OK
            // it returns the breakpoint just created.
            get
            {
                return this._bp;
            }
        }

        internal bool EnableImmediately
        {
            // Meaningful mainly for new breakpoints, because the box is hidden while editing.
            get { return this._enableImmediatelyCheckBox.Checked; }
        }

        /// <summary>
        /// Disposes the designer container, to which only the error provider was added; the hosted
        /// editor controls are children of panels and are disposed with the form by the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Guards against showing the dialog before Initialize has supplied the application.
            if (_application == null)
                throw new InvalidOperationException("This dialog has not been initialized yet.");
            // Raises the Load event before any list is filled.
            base.OnLoad(e);

            // do not show POUs if data breakpoint or breakpoint are for watchpoint
            if (_bDataBreakpoint == false)
            {
                // FillPOUList selects the first POU, which raises
                // OnPOUComboBoxSelectedIndexChanged and fills the position and instance lists.
                FillPOUList();

                // Selects the edited breakpoint's POU early, because EnableCondition below reads
                // the selected POU.
                if (this._bEditBreakpoint && this._bp != null)
                {
                    ObjectId oidPOU = new ObjectId(this._bp.ProjectHandle, this._bp.ObjectGuid);
                    this._pouComboBox.SelectedItem = oidPOU;
                }
            }

            //breakpoint per task makes only sense, if we have a logic object anyway:
            FillTaskList();

            // Starts at "break always"; a preselected breakpoint overrides this further down.
            this._hitCountComboBox.SelectedIndex = 0;

            // EnableCondition reads the POU selection, so it must run after FillPOUList and the
            // edit preselection. Execution points also need the condition support.
            this._bConditionEnabled = this.EnableCondition();
            this._bExecutionpointsEnabled = this._bConditionEnabled && this.CheckDeviceVersionForCodeInBreakpoints();
            this._bBreakpointLoggingEnabled = APEnvironment.LanguageModelMgr.ExecutionpointLoggingEnabled(_application.ObjectGuid);

            this._checkCondition.Enabled = this._bConditionEnabled;
            // The condition editor is enabled exactly when its check box is.
            this._conditionIntellisense.Control.Enabled = this._checkCondition.Enabled;

            //Execution point handling
            if (this._bExecutionpointsEnabled)
            {
                this._checkwp.Enabled = true;
            }
            else
            {
                this._checkwp.Enabled = false;
            }

            // The first pass that uses the feature flags just computed.
            this.UpdateControlStates();

            // Any preselected breakpoint, edited or not, seeds the controls and switches the title
            // to breakpoint properties.
            if (this._bp != null)
            {
                if (_bDataBreakpoint == false)
                {
                    ObjectId oidPOU = new ObjectId(this._bp.ProjectHandle, this._bp.ObjectGuid);
                    this._pouComboBox.SelectedItem = oidPOU;
                    // The position entry is matched by a newly built PositionData from the
                    // breakpoint's position and length.
                    this._positionComboBox.SelectedItem = new PositionData(oidPOU, this._bp.Position, this._bp.Length);

                    // Paths not present in the freshly collected instance list are ignored. Each
                    // SetItemChecked raises _instancesListBox_ItemCheck, which updates the count
                    // label.
                    if (_bp.InstancePaths.Count() > 0)
                    {
                        foreach (string instancePath in _bp.InstancePaths)
                        {
                            int instancePathPos = this._instancesListBox.Items.IndexOf(instancePath);
                            if (instancePathPos >= 0)
                            {
                                this._instancesListBox.SetItemChecked(instancePathPos, true);
                            }
                        }
                    }
                }

                // A non-null task array ticks the filter box even when it is empty; stored task
                // names missing from the list are ignored.
                if (this._bp.Tasks != null)
                {
                    this._tasksCheckBox.Checked = true;
                    foreach (string task in this._bp.Tasks)
                    {
                        int iTask = _tasksCheckedListBox.Items.IndexOf(task);
                        if (iTask >= 0)
                            _tasksCheckedListBox.SetItemChecked(iTask, true);
                    }
                }

                // Maps the stored rule to its combo index and restores the count. The up-down
                // accepts 1 to 65536, and setting Value outside that range throws
                // ArgumentOutOfRangeException.
                switch (this._bp.HitCountCondition)
                {
                    case HitCountCondition.Unconditional:
                        this._hitCountComboBox.SelectedIndex = IDX_BREAKALWAYS;
                        break;

                    case HitCountCondition.EqualTo:
                        this._hitCountComboBox.SelectedIndex = IDX_BREAKEQUAL;
                        this._hitCountUpDown.Value = this._bp.HitCount;
                        break;

                    case HitCountCondition.GreatereEqualTo:
                        this._hitCountComboBox.SelectedIndex = IDX_BREAKGREATEROREQUAL;
                        this._hitCountUpDown.Value = this._bp.HitCount;
                        break;

                    case HitCountCondition.MultipleOf:
                        this._hitCountComboBox.SelectedIndex = IDX_BREAKMULTIPLE;
                        this._hitCountUpDown.Value = this._bp.HitCount;
                        break;
                }

                if (this._bp != null)
                {
                    // The code and log message are restored only when UpdateControlStates has
                    // enabled their controls, that is, when the watchpoint box was ticked in
                    // Initialize and execution points are supported.
                    if (this._tbCodeToExecute.Enabled)
                    {
                        this._stSnippetEditor.STContent = this._bp.CodeToExecute;
                        // Pushes the new STContent into the visible editor.
                        this._codeToExecIntellisense.Reload();
                    }
                    if(this._tbLogWhenHit.Enabled)
                    {
                        this._tbLogWhenHit.Text = this._bp.LogMessageFormat;
                    }
                }
                // Shows the number of instance paths that were ticked above.
                this._lblActiveInstCount.Text = String.Format(Strings.ActiveInstCnt, this._instancesListBox.CheckedItems.Count);
                // A second pass so the restored hit count, tasks and watchpoint settings set the
                // control states.
                UpdateControlStates();
                this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointProperties");
            }
            else
            {
                this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NewBreakpoint");
            }
        }
        #region FillPOUList
        /// <summary>
        /// Rebuilds the POU list. BeginUpdate and EndUpdate sit in try/finally so the combo box
        /// resumes drawing even if collecting throws.
        /// </summary>
        private void FillPOUList()
        {
            try
            {
                this._pouComboBox.BeginUpdate();
                this._pouComboBox.Items.Clear();

                ArrayList oidList = new ArrayList();
                // Fills the list with ObjectIds; how they are chosen depends on whether a compile
                // context exists (see CollectPOUs).
                CollectPOUs(oidList);

                foreach (ObjectId oid in oidList)
                {
                    this._pouComboBox.Items.Add(oid);
                }
            }
            finally
            {
                this._pouComboBox.EndUpdate();
            }

            if (this._pouComboBox.Items.Count > 0)
            {
                // The combo box is sorted, so this picks the first POU by display text. Selecting
                // it raises OnPOUComboBoxSelectedIndexChanged.
                this._pouComboBox.SelectedIndex = 0;
            }
        }
        #endregion

        #region FillTaskList
        /// <summary>
        /// Lists the task names of the application's task configuration; the checked list box sorts
        /// them.
        /// </summary>
        private void FillTaskList()
        {
            _tasksCheckedListBox.Items.Clear();

            StringCollection taskList = new StringCollection();
            CollectTasks(taskList);
            foreach (string task in taskList)
                _tasksCheckedListBox.Items.Add(task);
        }
        #endregion

        // This event must be acticated every time the text in the data-TextField changes
        private void OnDataTextChanged(object sender, System.EventArgs e)
        {
            // Clears the previous error before checking the new text, so a valid expression leaves
            // no stale error.
            _errorProvider.SetError(_panelData, null);

            try
            {
                IVarRef varRef;
                // Resolves the text as a variable reference in the application's language model.
                varRef = APEnvironment.LanguageModelMgr.GetVarReference(_application.ObjectGuid, _dataIntellisense.Text);
                // If the variable cannot be resolved or has no type, the error is shown and the
                // size falls back to the device maximum.
                if (varRef == null || varRef.WatchExpression == null || varRef.WatchExpression.Type == null)
                {
                    _errorProvider.SetError(_panelData, Strings.VariableNotDefined);
                    _nDataBPSize = _nMaxDataBPSize;
                }
                else if (!(varRef.AddressInfo is IAbsoluteAddressInfo))   // Database breakpoints are only supported for global variables
                {
                    _errorProvider.SetError(_panelData, Strings.VariableNotDefined);
                    _nDataBPSize = _nMaxDataBPSize;
                }
                else
                {
                    // The variable's byte size is measured in the global scope. If no compile
                    // context is available, _nDataBPSize keeps its previous value; if the scope is
                    // null, the size becomes 0.
                    ICompileContext11 cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid) as ICompileContext11;
                    if (cc != null)
                    {
                        IScope scope = cc.CreateGlobalIScope();

                        int nSize = 0;
                        if (scope != null)
                            nSize = varRef.WatchExpression.Type.Size(scope);

                        // Example: with a maximum of 8, a 4-byte variable sets _nDataBPSize to 4
                        // without an error, while a 16-byte variable shows the limit error and
                        // sets it to 8.
                        if (nSize > _nMaxDataBPSize)
                        {
                            _errorProvider.SetError(_panelData, String.Format(Strings.VariableSizeGreaterMaxDataBPSize, _nMaxDataBPSize));
                            _nDataBPSize = _nMaxDataBPSize;
                        }
                        else
                        {
                            _nDataBPSize = nSize;
                        }
                    }
                }
            }
            catch
            {
                // Any exception during resolution shows the not-defined error and leaves
                // _nDataBPSize unchanged.
                _errorProvider.SetError(_panelData, Strings.VariableNotDefined);
            }
        }

        /// <summary>
        /// Starts every output as an empty array, so the editor receives empty lists when the
        /// application is unset, no context exists, or a lookup throws. Exceptions are swallowed.
        /// </summary>
        void DataIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            texts = new string[0];
            icons = new Icon[0];
            descriptions = new string[0];
            bIncludeKeywordsIfAppropriate = false;

            try
            {
                // Runs the lookup only for an application with a real GUID and a non-negative
                // project handle.
                if (_application != null && _application.ObjectGuid != Guid.Empty && _application.ProjectHandle >= 0)
                {
                    IPreCompileContext compileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.ObjectGuid);

                    if (compileContext != null)
                    {
                        bool valueIsDefined;
                        // Looks up the members reachable from the typed access path in the
                        // application's precompile context.
                        IIdentifierInfo[] subElements = compileContext.FindSubelements(Guid.Empty, stAccessPath, FindSubelementsFlags.AccessPath, out valueIsDefined);

                        if (subElements != null)
                        {
                            texts = new String[subElements.Length];
                            icons = new Icon[subElements.Length];
                            descriptions = new string[subElements.Length];

                            // Builds three parallel arrays: name, icon and comment of each member.
                            for (int i = 0; i < subElements.Length; i++)
                            {
                                texts[i] = subElements[i].Name;
                                icons[i] = Common.GetIcon(subElements[i]);
                                descriptions[i] = subElements[i].Comment;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the data callback, this one returns null arrays when nothing is found, uses the
        /// precompile context obtained for Guid.Empty, and lets exceptions reach the editor.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            #region EditorIntelliSenseItemsCallback
            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;

            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
            Guid objectOfBp = Guid.Empty; 

            //if an other object then the selected get a intellisense, the next line should be changed
            //at the moment nothing needs to be changed
            objectOfBp = this.GetObjectOfBp();

            bool valueIsDefined;
            // Parameters are excluded from the proposals.
            IIdentifierInfo[] subElements = context.FindSubelements(objectOfBp, stAccessPath, FindSubelementsFlags.NoParameters, out valueIsDefined);

            if (subElements != null)
            {
                icons = new System.Drawing.Icon[subElements.Length];
                texts = new string[subElements.Length];
                descriptions = new string[subElements.Length];

                // No icons are supplied; null comments become empty strings, so descriptions never
                // holds null.
                for (int i = 0; i < subElements.Length; i++)
                {
                    icons[i] = null;
                    texts[i] = subElements[i].Name;

                    if (subElements[i].Comment != null)
                    {
                        descriptions[i] = subElements[i].Comment;
                    }
                    else
                    {
                        descriptions[i] = string.Empty;
                    }
                }
            }
            #endregion
        }

        #region GetObjectOfBp
        /// <summary>
        /// Prefers the preselected breakpoint's object even when the user has selected a different
        /// POU; otherwise it takes the selected POU, and Guid.Empty when there is none.
        /// </summary>
        private Guid GetObjectOfBp()
        {
            Guid objectOfBp;

            if (this._bp != null)
            {
                objectOfBp = this._bp.ObjectGuid;
            }
            else
            {
                ObjectId selectedPOU = GetSelectedPOU();
                objectOfBp = selectedPOU != null ? selectedPOU.ObjectGuid : Guid.Empty;
            }
            return objectOfBp;
        }
        #endregion

        #region CollectionMethods
        #region CollectPOUs
        /// <summary>
        /// Has two ways to find POUs. With a compiled context, only POUs whose compiled code has at
        /// least one breakpoint position are listed. Without one, every visible signature from the
        /// matching precompile contexts is collected.
        /// </summary>
        private void CollectPOUs(ArrayList oidList)
        {
            Debug.Assert(_application != null);
            Debug.Assert(oidList != null);

            ICompileContext11 cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid) as ICompileContext11;
            
            if (cc != null)
            {
                foreach (ISignature s in cc.GetAllSignaturesFlatEx())
                {
                    ISignature sig = s;
                    // For a declaration signature, the compiled code that holds the breakpoint
                    // list is its "__MAIN" sub-signature, so that sub-signature's Id is used for
                    // the lookup.
                    if (sig.POUType == Operator.Declaration)
                    {
                        sig = sig.GetSubSignature("__MAIN");
                    }

                    ICompiledPOU cp = cc.GetCompiledPOUById(sig.Id);
                    if (cp != null && cp.BreakpointList != null && cp.BreakpointList.Count > 0)
                    {
                        // Fail gracefully if project does not contain library
                        int nProjectHandle;
                        // Signatures from libraries use the loaded library project's handle; if
                        // that project is not found, the application's project handle is used
                        // instead.
                        if (String.IsNullOrEmpty(s.LibraryPath))
                        {
                            nProjectHandle = _application.ProjectHandle;
                        }
                        else
                        {
                            PELTELOR.ElreVia.Core.IProject project = GetProjectById(s.LibraryPath);
                            if (project != null)
                            {
                                nProjectHandle = project.Handle;
                            }
                            else
                            {
                                nProjectHandle = _application.ProjectHandle;
                            }
                        }


                        // Check if "__MAIN" has attribute "hide"
                        if (!sig.HasAttribute("hide") && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, s.ObjectGuid))
                        {
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, s.ObjectGuid);
                            // Objects whose type is IEmptyObject are left out of the list.
                            if (! typeof(LibManObject.IEmptyObject).IsAssignableFrom(mos.ObjectType))
                                oidList.Add(new ObjectId(nProjectHandle, s.ObjectGuid));
                        }
                    }
                }
            }
            else
            {
                // Fallback when the application has no compile context: it uses the precompile
                // contexts belonging to this application or to no application (empty GUID).
                // Exceptions are swallowed, leaving whatever was collected.
                try
                {
                    IPreCompileContext[] allPreCompileContexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
                    if (allPreCompileContexts != null)
                    {
                        foreach (IPreCompileContext ctxt in allPreCompileContexts)
                        {
                            if (ctxt.ApplicationGuid == Guid.Empty || ctxt.ApplicationGuid == _application.ObjectGuid)
                                CollectPOUs(ctxt, oidList);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Resolves the project handle for one precompile context the same way as the compiled
        /// path, then walks its signatures.
        /// </summary>
        private void CollectPOUs(IPreCompileContext pcc, ArrayList oidList)
        {
            Debug.Assert(pcc != null);
            Debug.Assert(oidList != null);

            try
            {
                ISignature[] signs = pcc.AllSignatures;

                int nProjectHandle;
                if (pcc.LibraryPath == null || pcc.LibraryPath.Length == 0)
                {
                    nProjectHandle = _application.ProjectHandle;
                }
                else
                {
                    PELTELOR.ElreVia.Core.IProject project = GetProjectById(pcc.LibraryPath);
                    if (project != null)
                    {
                        nProjectHandle = project.Handle;
                    }
                    else
                    {
                        nProjectHandle = _application.ProjectHandle;
                    }
                }

                if (signs != null)
                    CollectPOUs(pcc, nProjectHandle, signs, oidList);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finds a loaded project whose Id equals the given library path, ignoring case with an
        /// ordinal comparison. Returns the first match, or null when there is none.
        /// </summary>
        private static PELTELOR.ElreVia.Core.IProject GetProjectById(string stId)
        {
            PELTELOR.ElreVia.Core.IProject[] aProjects = APEnvironment.Engine.Projects.Projects;
            Debug.Assert(aProjects != null);

            foreach (PELTELOR.ElreVia.Core.IProject project in aProjects)
            {
                if (String.Compare(stId, project.Id, StringComparison.OrdinalIgnoreCase) == 0)
                    return project;
            }
            return null;
        }

        /// <summary>
        /// Walks signatures recursively and adds each existing, non-hidden object. Exceptions are
        /// caught per signature, so one failing signature does not stop its siblings.
        /// </summary>
        private void CollectPOUs(IPreCompileContext pcc, int nProjectHandle, ISignature[] signs, ArrayList oidList)
        {
            Debug.Assert(signs != null);
            Debug.Assert(oidList != null);

            foreach (ISignature s in signs)
            {
                try
                {
                    // Actions, interface properties and automation structs are skipped together
                    // with all their sub-signatures.
                    if (s.POUType == Operator.Action || s.POUType == Operator.InterfaceProperty || s.POUType == Operator.AutomationStruct)
                        continue;

                    if (!s.HasAttribute("hide") && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, s.ObjectGuid))
                        oidList.Add(new ObjectId(nProjectHandle, s.ObjectGuid));


                    ISignature[] ssigns = s.SubSignatures;

                    // Only an empty array, not null, triggers the context lookup, and only for
                    // declarations, APosition signatures and properties.
                    if (ssigns != null && ssigns.Length == 0)
                    {
                        if (s.POUType == Operator.Declaration || s.POUType == Operator.APosition || s.POUType == Operator.Property)
                            ssigns = pcc.GetSubSignatures(s.ObjectGuid);
                    }

                    if (ssigns != null)
                        CollectPOUs(pcc, nProjectHandle, ssigns, oidList);
                }
                catch
                {
                }
            }
        }
        #endregion

        #region CollectPositions
        /// <summary>
        /// Appends one PositionData per breakpoint position the manager reports. aUsagePositions
        /// and aLengths are read as parallel arrays of equal length.
        /// </summary>
        private void CollectPositions(ObjectId oid, ArrayList positionList)
        {
            Debug.Assert(oid != null);
            Debug.Assert(positionList != null);

            long[] aUsagePositions;
            int[] aLengths;

            APEnvironment.BPMgr.GetBreakpointPositions(_application.ObjectGuid, oid.ProjectHandle, oid.ObjectGuid, out aUsagePositions, out aLengths);
            Debug.Assert(aUsagePositions != null);

            for (int usageIdx = 0; usageIdx < aUsagePositions.Length; usageIdx++)
            {
                positionList.Add(new PositionData(oid, aUsagePositions[usageIdx], aLengths[usageIdx]));
            }

            // Sort list (as expected by user)
            try
            {
                // A temporary editor view orders the positions as the editor shows them, and its
                // control is disposed afterwards. If this fails, the positions stay in the
                // manager's order.
                IEditorView editorView = CreateEditorView(oid);
                if (editorView != null)
                {
                    positionList.Sort(new PositionDataComparer(editorView));
                    if (editorView.Control != null)
                    {
                        editorView.Control.Dispose();
                    }
                }
                
                long lImplicitReturnPosition;
                int nLength;
                // The implicit return position is moved to the end of the list. Example: with the
                // sorted list [A, R, B], where R is the implicit return, the result is [A, B, R].
                if (APEnvironment.BPMgr.GetImplicitReturnPosition(oid.ProjectHandle, oid.ObjectGuid, out lImplicitReturnPosition, out nLength))
                {
                    PositionData foundData = null;

                    for (int i = 0; i < positionList.Count; i++)
                    {
                        if ((positionList[i] as PositionData).Position == lImplicitReturnPosition)
                        {
                            foundData = positionList[i] as PositionData;
                            positionList.RemoveAt(i);
                            break;
                        }
                    }

                    if (foundData != null)
                    {
                        positionList.Add(foundData);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the object's default editor view factory, or the first registered factory if there
        /// is no default. Returns null when there is no factory or it cannot be created; otherwise
        /// the new view is bound to the object and reloaded.
        /// </summary>
        private IEditorView CreateEditorView(ObjectId oid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(oid.ProjectHandle, oid.ObjectGuid);
            Debug.Assert(mos != null);

            Guid guid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
            if (guid == Guid.Empty)
            {
                Guid[] aFactoryGuids = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(mos.ObjectType, mos.EmbeddedObjectTypes);
                if (aFactoryGuids != null && aFactoryGuids.Length > 0)
                {
                    guid = aFactoryGuids[0];
                }
            }

            if (guid == Guid.Empty)
            {
                return null;
            }

            IModelessEditorViewFactory viewFactory = APEnvironment.TryCreateModelessEditorViewFactory(guid);
            if (viewFactory == null)
            {
                return null;
            }

            IEditorView editorView = viewFactory.Create();
            if (editorView != null)
            {
                editorView.Editor.SetObject(mos.ProjectHandle, mos.ObjectGuid);
                editorView.Editor.Reload();
            }

            return editorView;
        }

        #endregion

        #region CollectInstancePaths
        /// <summary>
        /// Adds every instance path of the POU inside the application. Failures are swallowed,
        /// leaving the list as collected so far.
        /// </summary>
        private void CollectInstancePaths(ObjectId oid, StringCollection allInstancePaths)
        {
            Debug.Assert(oid != null);
            Debug.Assert(allInstancePaths != null);

            try
            {
                ICompileContext cc = LMHelper.GetCompileContext(_application.ObjectGuid);

                if (cc != null)
                {
                    ISignature pou = LMHelper.FindSignature(cc, oid.ProjectHandle, oid.ObjectGuid);

                    IVariable[] parentInstances;
                    ISignature[] parentPous;
                    string[] allPaths = null;

                    // The version-8 context call takes extra flags; older contexts use the plain
                    // call.
                    if (cc is ICompileContext8)
                    {
                        allPaths = (cc as ICompileContext8).InstancePaths(pou, out parentInstances,  out parentPous, true, false, true);
                    }
                    else
                    {
                        allPaths = cc.InstancePaths(pou, out parentInstances, out parentPous);
                    }

                    // Paths are used only when their count equals the count of parent instances.
                    if (allPaths != null && allPaths.Length == parentInstances.Length)
                    {
                        string applicationName = Common.GetApplicationName(_application.ObjectGuid);
                        foreach (string stPath in allPaths)
                        {
                            // instance paths are relative to top PI; extract valid instance path
                            string stValidPath = LMHelper.ExtractValidInstancePath(_application.ObjectGuid, string.Format("{0}.{1}", applicationName, stPath));
                            allInstancePaths.Add(stValidPath);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion CollectInstancePaths
        #region CollectTasks
        /// <summary>
        /// Looks only at direct children of the application object; for each task configuration
        /// child it adds the names of its tasks. Exceptions are swallowed.
        /// </summary>
        private void CollectTasks(StringCollection taskList)
        {
            Debug.Assert(taskList != null);

            try
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_application.ProjectHandle, _application.ObjectGuid);
                Debug.Assert(mos != null);

                Guid[] children = mos.SubObjectGuids;
                Debug.Assert(children != null);

                foreach (Guid g in children)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_application.ProjectHandle, g);
                    Debug.Assert(mos != null);

                    if (typeof(ITaskConfigObject).IsAssignableFrom(mos.ObjectType))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_application.ProjectHandle, g);
                        Debug.Assert(mo != null);

                        ITaskConfigObject taskConfigObject = mo.Object as ITaskConfigObject;
                        Debug.Assert(taskConfigObject != null);

                        ITaskObject[] tasks = taskConfigObject.Tasks;
                        if (tasks != null)
                        {
                            foreach (ITaskObject task in tasks)
                            {
                                taskList.Add(task.Name);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
        #region GetAllAppObjectGuids
        /// <summary>
        /// Replaces the collection's contents with the GUIDs of all application objects in the
        /// project; a null collection throws ArgumentNullException.
        /// </summary>
        private static void GetAllAppObjectGuids(int nProjectHandle, ArrayList collToFill)
        {
            if (collToFill == null) throw new ArgumentNullException("collToFill");
            collToFill.Clear();

            Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            Debug.Assert(allObjects != null);

            foreach (Guid g in allObjects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
                Debug.Assert(mos != null);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    collToFill.Add(g);
                }
            }
        }
        #endregion GetAllAppObjectGuids
        #endregion

        #region GetSignatureName
        /// <summary>
        /// Builds a dotted name. An application object gets the name of its nearest PLC logic
        /// ancestor as prefix. Any other object gets each ancestor's name, stopping before the
        /// first PLC logic or application ancestor; example: object "Fb" in folder "F" directly
        /// under an application gives "F.Fb".
        /// </summary>
        private static string GetSignatureName(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            StringBuilder builder = new StringBuilder(mos.Name);

            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                Guid resOid = GetResObjectGuid(mos.ProjectHandle, mos.ObjectGuid);

                IMetaObjectStub resMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, resOid);
                Debug.Assert(resMos != null);

                builder.Insert(0, resMos.Name + ".");
            }
            else
            {
                while (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                    Debug.Assert(mos != null);

                    if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType) ||
                        typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        break;

                    builder.Insert(0, mos.Name + ".");
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Walks up the parent chain to the nearest PLC logic object and returns its GUID, or
        /// Guid.Empty when the root is reached without one.
        /// </summary>
        private static Guid GetResObjectGuid(int nProjectHandle, Guid appObjectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appObjectGuid);
            Debug.Assert(mos != null);

            while (mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                Debug.Assert(mos != null);

                if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
            }

            return Guid.Empty;
        }
        #endregion

        #region Inizialize Component
        /// <summary>
        /// Designer code; texts and layout come from the form's resources. The tab order is
        /// condition, location, data, execute code. OK has no DialogResult, so OnOkButtonClick
        /// decides whether the dialog closes, while Cancel closes with Cancel. The hit count
        /// accepts 1 to 65536 and starts at 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BreakpointDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._enableImmediatelyCheckBox = new System.Windows.Forms.CheckBox();
            this._tabExecuteCode = new System.Windows.Forms.TabPage();
            this._tbCodeToExecute = new System.Windows.Forms.Panel();
            this._checkwp = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbLogWhenHit = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._lblLogWhenHit = new System.Windows.Forms.Label();
            this._tabLocation = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._lblActiveInstCount = new System.Windows.Forms.Label();
            this._outOfDateLabel = new System.Windows.Forms.Label();
            this._instancesListBox = new System.Windows.Forms.CheckedListBox();
            this._groupBoxLocation = new System.Windows.Forms.GroupBox();
            this._pouComboBox = new System.Windows.Forms.ComboBox();
            this._pouLabel = new System.Windows.Forms.Label();
            this._positionLabel = new System.Windows.Forms.Label();
            this._positionComboBox = new System.Windows.Forms.ComboBox();
            this._conditionTabPage = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._panel = new System.Windows.Forms.Panel();
            this._checkCondition = new System.Windows.Forms.CheckBox();
            this._hitCountGroupBox = new System.Windows.Forms.GroupBox();
            this._hitCountUpDown = new System.Windows.Forms.NumericUpDown();
            this._hitCountComboBox = new System.Windows.Forms.ComboBox();
            this._tasksGroupBox = new System.Windows.Forms.GroupBox();
            this._tasksCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this._tasksCheckBox = new System.Windows.Forms.CheckBox();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabData = new System.Windows.Forms.TabPage();
            this._panelData = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this._btInputHelp = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tabExecuteCode.SuspendLayout();
            this._tabLocation.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this._groupBoxLocation.SuspendLayout();
            this._conditionTabPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._hitCountGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._hitCountUpDown)).BeginInit();
            this._tasksGroupBox.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._tabData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _enableImmediatelyCheckBox
            // 
            resources.ApplyResources(this._enableImmediatelyCheckBox, "_enableImmediatelyCheckBox");
            this._enableImmediatelyCheckBox.Name = "_enableImmediatelyCheckBox";
            this._enableImmediatelyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _tabExecuteCode
            // 
            this._tabExecuteCode.Controls.Add(this._tbCodeToExecute);
            this._tabExecuteCode.Controls.Add(this._checkwp);
            this._tabExecuteCode.Controls.Add(this.label3);
            this._tabExecuteCode.Controls.Add(this._tbLogWhenHit);
            this._tabExecuteCode.Controls.Add(this.label1);
            this._tabExecuteCode.Controls.Add(this._lblLogWhenHit);
            resources.ApplyResources(this._tabExecuteCode, "_tabExecuteCode");
            this._tabExecuteCode.Name = "_tabExecuteCode";
            this._tabExecuteCode.UseVisualStyleBackColor = true;
            // 
            // _tbCodeToExecute
            // 
            resources.ApplyResources(this._tbCodeToExecute, "_tbCodeToExecute");
            this._tbCodeToExecute.Name = "_tbCodeToExecute";
            // 
            // _checkwp
            // 
            resources.ApplyResources(this._checkwp, "_checkwp");
            this._checkwp.Name = "_checkwp";
            this._checkwp.UseVisualStyleBackColor = true;
            this._checkwp.CheckedChanged += new System.EventHandler(this._checkwp_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbLogWhenHit
            // 
            resources.ApplyResources(this._tbLogWhenHit, "_tbLogWhenHit");
            this._tbLogWhenHit.Name = "_tbLogWhenHit";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblLogWhenHit
            // 
            resources.ApplyResources(this._lblLogWhenHit, "_lblLogWhenHit");
            this._lblLogWhenHit.Name = "_lblLogWhenHit";
            // 
            // _tabLocation
            // 
            this._tabLocation.Controls.Add(this.groupBox2);
            this._tabLocation.Controls.Add(this._groupBoxLocation);
            resources.ApplyResources(this._tabLocation, "_tabLocation");
            this._tabLocation.Name = "_tabLocation";
            this._tabLocation.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._lblActiveInstCount);
            this.groupBox2.Controls.Add(this._outOfDateLabel);
            this.groupBox2.Controls.Add(this._instancesListBox);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _lblActiveInstCount
            // 
            resources.ApplyResources(this._lblActiveInstCount, "_lblActiveInstCount");
            this._lblActiveInstCount.Name = "_lblActiveInstCount";
            // 
            // _outOfDateLabel
            // 
            resources.ApplyResources(this._outOfDateLabel, "_outOfDateLabel");
            this._outOfDateLabel.Name = "_outOfDateLabel";
            // 
            // _instancesListBox
            // 
            this._instancesListBox.CheckOnClick = true;
            this._instancesListBox.FormattingEnabled = true;
            resources.ApplyResources(this._instancesListBox, "_instancesListBox");
            this._instancesListBox.Name = "_instancesListBox";
            this._instancesListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._instancesListBox_ItemCheck);
            // 
            // _groupBoxLocation
            // 
            this._groupBoxLocation.Controls.Add(this._pouComboBox);
            this._groupBoxLocation.Controls.Add(this._pouLabel);
            this._groupBoxLocation.Controls.Add(this._positionLabel);
            this._groupBoxLocation.Controls.Add(this._positionComboBox);
            resources.ApplyResources(this._groupBoxLocation, "_groupBoxLocation");
            this._groupBoxLocation.Name = "_groupBoxLocation";
            this._groupBoxLocation.TabStop = false;
            // 
            // _pouComboBox
            // 
            this._pouComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this._pouComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._pouComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._pouComboBox, "_pouComboBox");
            this._pouComboBox.Name = "_pouComboBox";
            this._pouComboBox.Sorted = true;
            this._pouComboBox.SelectedIndexChanged += new System.EventHandler(this.OnPOUComboBoxSelectedIndexChanged);
            // 
            // _pouLabel
            // 
            resources.ApplyResources(this._pouLabel, "_pouLabel");
            this._pouLabel.Name = "_pouLabel";
            // 
            // _positionLabel
            // 
            resources.ApplyResources(this._positionLabel, "_positionLabel");
            this._positionLabel.Name = "_positionLabel";
            // 
            // _positionComboBox
            // 
            this._positionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._positionComboBox, "_positionComboBox");
            this._positionComboBox.Name = "_positionComboBox";
            this._positionComboBox.SelectedIndexChanged += new System.EventHandler(this.OnPositionComboBoxSelectedIndexChanged);
            // 
            // _conditionTabPage
            // 
            this._conditionTabPage.Controls.Add(this.groupBox1);
            this._conditionTabPage.Controls.Add(this._hitCountGroupBox);
            this._conditionTabPage.Controls.Add(this._tasksGroupBox);
            resources.ApplyResources(this._conditionTabPage, "_conditionTabPage");
            this._conditionTabPage.Name = "_conditionTabPage";
            this._conditionTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._panel);
            this.groupBox1.Controls.Add(this._checkCondition);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _panel
            // 
            this._panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // _checkCondition
            // 
            resources.ApplyResources(this._checkCondition, "_checkCondition");
            this._checkCondition.Name = "_checkCondition";
            this._checkCondition.UseVisualStyleBackColor = true;
            this._checkCondition.CheckedChanged += new System.EventHandler(this._checkCondition_CheckedChanged);
            // 
            // _hitCountGroupBox
            // 
            this._hitCountGroupBox.Controls.Add(this._hitCountUpDown);
            this._hitCountGroupBox.Controls.Add(this._hitCountComboBox);
            resources.ApplyResources(this._hitCountGroupBox, "_hitCountGroupBox");
            this._hitCountGroupBox.Name = "_hitCountGroupBox";
            this._hitCountGroupBox.TabStop = false;
            // 
            // _hitCountUpDown
            // 
            resources.ApplyResources(this._hitCountUpDown, "_hitCountUpDown");
            this._hitCountUpDown.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this._hitCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._hitCountUpDown.Name = "_hitCountUpDown";
            this._hitCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _hitCountComboBox
            // 
            this._hitCountComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._hitCountComboBox, "_hitCountComboBox");
            this._hitCountComboBox.Items.AddRange(new object[] {
            resources.GetString("_hitCountComboBox.Items"),
            resources.GetString("_hitCountComboBox.Items1"),
            resources.GetString("_hitCountComboBox.Items2"),
            resources.GetString("_hitCountComboBox.Items3")});
            this._hitCountComboBox.Name = "_hitCountComboBox";
            this._hitCountComboBox.SelectedIndexChanged += new System.EventHandler(this.OnHitCountComboBoxSelectedIndexChanged);
            // 
            // _tasksGroupBox
            // 
            this._tasksGroupBox.Controls.Add(this._tasksCheckedListBox);
            this._tasksGroupBox.Controls.Add(this._tasksCheckBox);
            resources.ApplyResources(this._tasksGroupBox, "_tasksGroupBox");
            this._tasksGroupBox.Name = "_tasksGroupBox";
            this._tasksGroupBox.TabStop = false;
            // 
            // _tasksCheckedListBox
            // 
            resources.ApplyResources(this._tasksCheckedListBox, "_tasksCheckedListBox");
            this._tasksCheckedListBox.Name = "_tasksCheckedListBox";
            this._tasksCheckedListBox.Sorted = true;
            // 
            // _tasksCheckBox
            // 
            resources.ApplyResources(this._tasksCheckBox, "_tasksCheckBox");
            this._tasksCheckBox.Name = "_tasksCheckBox";
            this._tasksCheckBox.CheckedChanged += new System.EventHandler(this.OnTasksCheckBoxCheckedChanged);
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._conditionTabPage);
            this._tabControl.Controls.Add(this._tabLocation);
            this._tabControl.Controls.Add(this._tabData);
            this._tabControl.Controls.Add(this._tabExecuteCode);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabData
            // 
            this._tabData.Controls.Add(this._panelData);
            this._tabData.Controls.Add(this.label2);
            this._tabData.Controls.Add(this._btInputHelp);
            resources.ApplyResources(this._tabData, "_tabData");
            this._tabData.Name = "_tabData";
            this._tabData.UseVisualStyleBackColor = true;
            // 
            // _panelData
            // 
            this._panelData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._panelData, "_panelData");
            this._panelData.Name = "_panelData";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btInputHelp
            // 
            resources.ApplyResources(this._btInputHelp, "_btInputHelp");
            this._btInputHelp.Name = "_btInputHelp";
            this._btInputHelp.UseVisualStyleBackColor = true;
            this._btInputHelp.Click += new System.EventHandler(this.OnInputHelpClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // BreakpointDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._enableImmediatelyCheckBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BreakpointDialog";
            this.ShowInTaskbar = false;
            this._tabExecuteCode.ResumeLayout(false);
            this._tabExecuteCode.PerformLayout();
            this._tabLocation.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._groupBoxLocation.ResumeLayout(false);
            this._conditionTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._hitCountGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._hitCountUpDown)).EndInit();
            this._tasksGroupBox.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._tabData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Events and Method triggered by event
        /// <summary>
        /// Ticking the task filter box enables or disables the task list.
        /// </summary>
        private void OnTasksCheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }
        /// <summary>
        /// Changing the hit-count rule shows or hides the count.
        /// </summary>
        private void OnHitCountComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Rebuilds the position and instance lists for the newly selected POU, dropping any
        /// instance ticks. The finally block always ends the updates, selects the first position if
        /// there is one (which raises the position handler), and recomputes the control states.
        /// </summary>
        private void OnPOUComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                _positionComboBox.BeginUpdate();
                _positionComboBox.Items.Clear();
                _instancesListBox.BeginUpdate();
                _instancesListBox.Items.Clear();

                ObjectId oid = _pouComboBox.SelectedItem as ObjectId;
                ArrayList positionList = new ArrayList();
                StringCollection allInstancePaths = new StringCollection();

                if (oid != null)
                {
                    CollectPositions(oid, positionList);
                    CollectInstancePaths(oid, allInstancePaths);
                }

                foreach (PositionData o in positionList)
                {
                    // Positions whose display text is null are not offered.
                    if (o.ToString() != null)
                        _positionComboBox.Items.Add(o);
                }

                foreach (string o in allInstancePaths)
                {
                    _instancesListBox.Items.Add(o);
                }
            }
            finally
            {
                this._positionComboBox.EndUpdate();
                this._instancesListBox.EndUpdate();

                if (_positionComboBox.Items.Count > 0)
                {
                    _positionComboBox.SelectedIndex = 0;
                }

                UpdateControlStates();
            }
        }

        private bool EnableCondition()
        {
            ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid);
            if (cc == null)
                return false;

            if (!(APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() is ILanguageModelBuilder3))
                return false;

            if (_bDataBreakpoint || (_bp is IBP5 && (_bp as IBP5).IsDataBreakpoint()))
            {
                if (!(APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, -1, false, false) is IExpressionTypifier6))    // FilterVars = false
                    return false;
            }
            else if (_bp != null)
            {
                ObjectId oidPOU = this._pouComboBox.SelectedItem as ObjectId;
                if (oidPOU == null)
                    return false;

                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(oidPOU.ProjectHandle, oidPOU.ObjectGuid);
                if (mos == null)
                    return false;

                ISignature sig = cc.GetSignature(mos.ObjectGuid);
                if (sig == null)
                    return false;

                if ((APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, sig.Id, false, false) is IExpressionTypifier6 )== false)   
                    return false;
            }

            if (!Common.CmpMonitor2Available(_application.ObjectGuid))
            {
                return false;
            }
            // if device version is lower than 3.5.4.0 then disable condition for breakpoints
            Version deviceVersion = Common.GetDeviceVersion(_application.ProjectHandle, _application.ObjectGuid);
            if (deviceVersion == null || deviceVersion < new Version(3, 5, 4, 0))
            {
                return false;
            }
            return true;
        }

        private bool CheckDeviceVersionForCodeInBreakpoints()
        {
            // if device version is lower than 3.5.5.0 then disable code in breakpoints
            Version deviceVersion = Common.GetDeviceVersion(_application.ProjectHandle, _application.ObjectGuid);
            if (deviceVersion != null && deviceVersion >= new Version(3, 5, 5, 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the condition and then the code snippet; any failure shows an error and
        /// returns with the dialog still open. On success it creates the breakpoint through the
        /// breakpoint manager, stores it in _bp and closes with OK.
        /// </summary>
        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            //Condition handling
            string condition = this._conditionIntellisense.Text;
            LList<string> conditionErrors = new LList<string>();

            // Validation runs only for a non-empty condition, which the check box logic guarantees
            // is empty whenever the box is unticked.
            if (!string.IsNullOrEmpty(condition) && 
                !ConditionalBreakpoint.ValidateCondition(_application.ObjectGuid, _bDataBreakpoint, this._pouComboBox.SelectedItem as ObjectId, this._conditionIntellisense.Text, conditionErrors))
            {
                StringBuilder builder = new StringBuilder();
                string msg = string.Format("Unexpected Problem in condition: {0}", condition);

                // The collected errors, one per line, replace the generic message text.
                if (conditionErrors.Count >= 0)
                {

                    foreach (string ex in conditionErrors)
                    {
                        builder.AppendLine(ex);
                    }

                    msg = builder.ToString();
                    
                }
                APEnvironment.Engine.MessageService.Error(msg);

                condition = string.Empty;
                                
                return;
            }
            ObjectId pouOid = null;
            PositionData positionData = null;
            LList<String> instancePaths = new LList<string>();
            // Only code breakpoints collect a POU, a position and the ticked instance paths;
            // UpdateControlStates keeps OK disabled until a POU and a position are selected.
            if (!_bDataBreakpoint)
            {
                pouOid = GetSelectedPOU();
                positionData = this._positionComboBox.SelectedItem as PositionData;
                System.Diagnostics.Debug.Assert(positionData != null);

                foreach (object obj in this._instancesListBox.CheckedItems)
                {
                    instancePaths.Add(obj as string);
                }
            }

            string[] tasks = null;
            // When the filter box is unticked, tasks stays null even if items in the list are
            // ticked.
            if (_tasksCheckBox.Checked)
            {
                tasks = new string[this._tasksCheckedListBox.CheckedItems.Count];
                this._tasksCheckedListBox.CheckedItems.CopyTo(tasks, 0);
            }
            
            // Hit point handling
            HitCountCondition hitPointcondition = HitCountCondition.Unconditional;
            int numHitPoint = 0;
            // Maps the combo index to the rule; example: index 2 with a count of 5 gives
            // MultipleOf and 5, while "always" sends 0.
            switch (this._hitCountComboBox.SelectedIndex)
            {
                case (IDX_BREAKALWAYS):
                    hitPointcondition = HitCountCondition.Unconditional;
                    numHitPoint = 0;
                    break;
                case (IDX_BREAKEQUAL):
                    hitPointcondition = HitCountCondition.EqualTo;
                    numHitPoint = (int)this._hitCountUpDown.Value;
                    break;

                case (IDX_BREAKGREATEROREQUAL):
                    hitPointcondition = HitCountCondition.GreatereEqualTo;
                    numHitPoint = (int)this._hitCountUpDown.Value;
                    break;

                case (IDX_BREAKMULTIPLE):
                    hitPointcondition = HitCountCondition.MultipleOf;
                    numHitPoint = (int)this._hitCountUpDown.Value;
                    break;
            }

            // The snippet is checked whenever it has text, even if its controls are disabled. It
            // is parsed, then typed against the selected POU's signature, or globally (-1) when
            // there is no POU.
            if (!string.IsNullOrEmpty(this._stSnippetEditor.STContent))
            {
                ILanguageModelBuilder4 builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
                ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(_application.ObjectGuid);
                int nPOUSignatureId = -1;

                if (pouOid != null)
                {
                    nPOUSignatureId = LMHelper.FindSignature(cc, pouOid.ProjectHandle, pouOid.ObjectGuid).Id;
                }

                IExpressionTypifier6 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(_application.ObjectGuid, nPOUSignatureId, true, false) as IExpressionTypifier6;

                IStatement stBody = builder.ParseSTSnippet(this._stSnippetEditor.STContent);

                IEnumerable<IMessage> colMessages = null;

                if (this._bDataBreakpoint)
                {
                    IStatement implicitPragma = builder.CreatePragmaStatement2(null, "implicit on");
                    IStatement deImplicitPragma = builder.CreatePragmaStatement2(null, "implicit off");
                    ISequenceStatement2 newBody = builder.CreateSequenceStatement(null);
                    ((ISequenceStatement)newBody).AddStatement(implicitPragma);
                    ((ISequenceStatement)newBody).AddStatement(stBody);
                    ((ISequenceStatement)newBody).AddStatement(deImplicitPragma);
                    typifier.TypifyAndCheckStatement(newBody, ref colMessages);
                }
                else
                {
                    typifier.TypifyAndCheckStatement(stBody, ref colMessages);
                }
                // Only the first compile message is shown, and the method returns at once.
                foreach (IMessage message in colMessages)
                {
                    string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecCompileErrors");
                    stMessage = stMessage + Environment.NewLine + message.Text;
                    APEnvironment.Engine.MessageService.Error(stMessage);
                    return;
                }
                IScope scope = null;
                // The validity check uses the global scope without a POU and the POU's own scope
                // otherwise.
                if (nPOUSignatureId == -1)
                {
                    scope = cc.CreateGlobalIScope();
                }
                else
                {
                    scope = cc.CreateIScope(nPOUSignatureId);
                }
                BreakpointCodeValidityChecker validityChecker = new BreakpointCodeValidityChecker(cc, scope, stBody);
                string[] notSupportedLangElements = null;
                // Only the first unsupported language element is reported before returning.
                if (validityChecker.CheckForUnsupportedLangElements(out notSupportedLangElements))
                {
                    foreach (string notSupportedLangElement in notSupportedLangElements)
                    {
                        string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CodeToExecNotSupported");
                        stMessage = stMessage + Environment.NewLine + notSupportedLangElement;
                        APEnvironment.Engine.MessageService.Error(stMessage);
                        return;
                    }
                }
            }

            if (this._bDataBreakpoint)
            {
                // The data breakpoint uses the trimmed expression and the size worked out by
                // OnDataTextChanged.
                this._bp = APEnvironment.BPMgr.CreateDataBreakpoint(_application.ObjectGuid, _application.ProjectHandle,
                                                                           this._dataIntellisense.Text.Trim(), this._nDataBPSize,
                                                                           tasks, hitPointcondition, numHitPoint, this._checkwp.Checked,
                                                                           condition, this._stSnippetEditor.STContent, this._tbLogWhenHit.Text) as IBP6;
            }
            else
            {
                // Instance paths and position length are set on the concrete BP object after
                // creation.
                this._bp = APEnvironment.BPMgr.CreateBreakpoint(_application.ObjectGuid, pouOid.ProjectHandle, pouOid.ObjectGuid, positionData.Position,
                                                                new string[0],
                                                                tasks, hitPointcondition, numHitPoint, this._checkwp.Checked,
                                                                condition, this._stSnippetEditor.STContent, this._tbLogWhenHit.Text);
                (this._bp as BP).InstancePaths = instancePaths;
                (this._bp as BP).Length = positionData.Length;
            }

            // The caller then reads Breakpoint and EnableImmediately.
            this.DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Null when nothing is selected, which is always the case for data breakpoints because
        /// their POU list is never filled.
        /// </summary>
        private ObjectId GetSelectedPOU()
        {
          return this._pouComboBox.SelectedItem as ObjectId;
        }
        /// <summary>
        /// A change of position re-evaluates whether OK can be enabled.
        /// </summary>
        private void OnPositionComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Unticking clears the condition text through UpdateControlStates.
        /// </summary>
        private void _checkCondition_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Ticking or unticking enables or disables the code-to-execute and log controls.
        /// </summary>
        private void _checkwp_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }
        /// <summary>
        /// Opens the watch-variable input assistant for this application. Every occurrence of the
        /// application's qualified name plus a dot is removed from the result; example: "App.GVL.x"
        /// becomes "GVL.x". Focus returns to the data editor even when nothing is chosen.
        /// </summary>
        private void OnInputHelpClick(object sender, EventArgs e)
        {
            IInputAssistantService iaService = APEnvironment.CreateInputAssistantService();
            Debug.Assert(iaService != null);
            IWatchVariablesInputAssistantCategory2 iaCategoryVW2 = APEnvironment.CreateWatchVariablesInputAssistantCategory() as IWatchVariablesInputAssistantCategory2;
            iaCategoryVW2.ApplicationGuid = _application.ObjectGuid;
            Debug.Assert(iaCategoryVW2 != null);

            string result = iaService.Invoke(new IInputAssistantCategory[] { iaCategoryVW2 }, null, null, null, null, null, _application.ProjectHandle, Guid.Empty, (Control)sender);
            if (result != null && !String.IsNullOrEmpty(_application.GetQualifiedName()))
            {
                
                result = result.Replace(_application.GetQualifiedName() + ".", "");
                _dataIntellisense.Text = result;
            }
            _dataIntellisense.Control.Focus();
        }

        /// <summary>
        /// ItemCheck fires before CheckedItems changes, so the count is adjusted by one from
        /// NewValue; example: with two items ticked, ticking a third shows 3.
        /// </summary>
        private void _instancesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            bool isChecked = (e.NewValue == CheckState.Checked);
            int iCount = this._instancesListBox.CheckedItems.Count;
            if (isChecked)
                iCount++;
            else
                iCount--;

            _lblActiveInstCount.Text = String.Format(Strings.ActiveInstCnt, iCount);
            UpdateControlStates();
        }

        #endregion

        #endregion
    }
    #endregion
}
