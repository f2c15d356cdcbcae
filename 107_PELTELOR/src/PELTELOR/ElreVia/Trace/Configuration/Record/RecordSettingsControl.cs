/*
 * Provides the trace recording settings editor as a WinForms user control that stands between the
 * screen and a controller. The controller pushes values in through the Show* methods and shapes
 * the screen through SetEnabled, SetVisible, ShowError and Select. The change handlers send user
 * edits back through the view listener that the Controller property assigns. The shared flag
 * _bFromController is raised during every push, except the buffer-duration label, so that changes
 * made by the code are not echoed back. The three IEC expression editors are created on demand
 * inside placeholder panels by the Initialize* methods, and several methods expect them to exist
 * by then. A nested layout engine places every child control in scaled pixel rows instead of using
 * designer anchoring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.Trace.Configuration.Common.Task;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.Record
{
	///<summary>
	///Bildschirmmaske "Trace"
	///</summary>
	public class RecordSettingsControl : UserControl, IRecordSettingsControlModelListener
	{
		#region Variables
		/// <summary>
		/// Receives every user edit. It stays null until the Controller property assigns it, and
		/// until then the change handlers that test it forward nothing.
		/// </summary>
		private IRecordSettingsControlViewListener _recordSettingsControlViewListener;
		/// <summary>
		/// Raised inside a try/finally by each Show* method except ShowBufferDuration. While it is
		/// set, the change handlers that test it ignore the events fired by the programmatic
		/// update, so a value pushed by the controller is not sent straight back to it.
		/// </summary>
		private bool _bFromController;
		internal const String HelpURL = "elrevia.chm::/_cds_dlg_trace_configuration.htm";
		private Panel _panelTriggerVariable;
		/// <summary>
		/// Designer setup disallows negative values. Its trimmed text goes to PostTriggerChanged as
		/// typed, and the controller pushes numbers back through ShowPostTrigger.
		/// </summary>
		private PELTELOR.ElreVia.Trace.Configuration.Common.IntegerTextBox _tbPostTrigger;
		private Label _lbPostTrigger;
		private Label _labelTriggerLevel;
		/// <summary>
		/// ShowTriggerEdges fills the items. Item index i stands for the TriggerEdge value i + 1,
		/// both in ShowTriggerEdge and in _cbTriggerEdge_SelectedIndexChanged.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbTriggerEdge;
		private Label _labelTriggerEdge;
		/// <summary>
		/// Every item that ShowTasks adds is an IconComboBoxItem whose Tag holds the ITaskWrapper.
		/// ShowTask and _cmbTask_SelectedIndexChanged read the task back from that Tag.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbTask;
		private Label _TaskLabel;
		private Button _btLaunchInputAssistantTrigger;
		private Label _lbComment;
		private TextBox _tbComment;
		private GroupBox _groupBoxRecordSettings;
		/// <summary>
		/// Null until InitializeTriggerVariableSelection creates it inside _panelTriggerVariable.
		/// SetVisible, ShowTriggerVariable and Select use it without a null check.
		/// </summary>
		private ISingleLineIECTextEditor3 _editorTriggerVariable;
		/// <summary>
		/// Null until InitializeTriggerLevelVariableSelection creates it inside
		/// _panelTriggerLevelVariable. It takes turns with _tbTriggerLevel as the visible
		/// trigger-level input.
		/// </summary>
		private ISingleLineIECTextEditor3 _editorTriggerLevelVariable = null;
		/// <summary>
		/// Null until InitializeRecordConditionSelection creates it inside _panelRecordCondition.
		/// ShowRecordCondition and Select expect it to exist.
		/// </summary>
		private ISingleLineIECTextEditor3 _editorRecordCondition;
		/// <summary>
		/// Created with the components container, so Dispose releases it. ShowError attaches its
		/// icons to the inputs, or to the host panels of the editors.
		/// </summary>
		private ErrorProvider _errorProvider;
		private Panel _panelRecordCondition;
		private Button _btLaunchInputAssistantRecordCondition;
		private Label _labelRecordCondition;

		private System.ComponentModel.IContainer components;
        private CheckBox _checkBoxAutostart;
        private ComboBox _comboBoxResolution;
        private Label _labelResolution;
		/// <summary>
		/// Holds two items loaded from resources. SetVisible with ParameterSelection swaps it with
		/// _TriggerLabel, and the layout engine puts whichever one is visible in the same slot.
		/// </summary>
		private ComboBox _cbTriggerSignal;
		private ToolTip m_tt;
		private Label m_lbPostTriggerDur;
		private Button _btAdvanced;
		/// <summary>
		/// Plain-text trigger-level input whose keystrokes are filtered by _tbTriggerLevel_KeyDown.
		/// SetVisible with TriggerLevelVariable shows either this box or the level editor panel,
		/// never both.
		/// </summary>
		private TextBox _tbTriggerLevel;
        private CheckBox _cbEnableTrigger;
        private Label _lblEnableTrigger;
        private Label _lblAutostart;
        private Label _lblGenerateVisuPOU;
        private CheckBox _checkBoxGenerateVisuPOU;
		private Label _TriggerLabel;
		private Panel _panelTriggerLevelVariable;
		private Button _btLaunchInputAssistantTriggerLevel;
		/// <summary>
		/// Created lazily by the LayoutEngine property and then reused for every layout pass of
		/// this control.
		/// </summary>
		private RecordSettingsControlLayoutEngine _layoutEngine;
		#endregion Variables

		#region Properties
		/// <summary>
		/// This property is used from RecordSettingControlController to set itself as the listener.
		/// </summary>
		internal IRecordSettingsControlViewListener Controller
		{
			// Has a setter only. The controller assigns itself here, and nothing in this control
			// reads the listener back out.
			set
			{
				_recordSettingsControlViewListener = value;
			}
		}
		#endregion Properties

		#region CTor
		/// <summary>
		/// CTor.
		/// </summary>
		public RecordSettingsControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		#endregion CTor

		#region protected members
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the components container, which owns the error
			// provider and the tooltip. Child controls are released by base.Dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Always runs, so the base control frees its handle and its child controls on both the
			// disposing and the finalizer path.
			base.Dispose( disposing );
		}
		#endregion protected members

		#region private members
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordSettingsControl));
            this._panelTriggerVariable = new System.Windows.Forms.Panel();
            this._lbPostTrigger = new System.Windows.Forms.Label();
            this._labelTriggerLevel = new System.Windows.Forms.Label();
            this._cmbTriggerEdge = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelTriggerEdge = new System.Windows.Forms.Label();
            this._cmbTask = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._TaskLabel = new System.Windows.Forms.Label();
            this._btLaunchInputAssistantTrigger = new System.Windows.Forms.Button();
            this._lbComment = new System.Windows.Forms.Label();
            this._tbComment = new System.Windows.Forms.TextBox();
            this._groupBoxRecordSettings = new System.Windows.Forms.GroupBox();
            this._tbTriggerLevel = new System.Windows.Forms.TextBox();
            this._panelTriggerLevelVariable = new System.Windows.Forms.Panel();
            this._btLaunchInputAssistantTriggerLevel = new System.Windows.Forms.Button();
            this._TriggerLabel = new System.Windows.Forms.Label();
            this._lblGenerateVisuPOU = new System.Windows.Forms.Label();
            this._checkBoxGenerateVisuPOU = new System.Windows.Forms.CheckBox();
            this._lblAutostart = new System.Windows.Forms.Label();
            this._lblEnableTrigger = new System.Windows.Forms.Label();
            this._cbEnableTrigger = new System.Windows.Forms.CheckBox();
            this.m_lbPostTriggerDur = new System.Windows.Forms.Label();
            this._panelRecordCondition = new System.Windows.Forms.Panel();
            this._btAdvanced = new System.Windows.Forms.Button();
            this._cbTriggerSignal = new System.Windows.Forms.ComboBox();
            this._btLaunchInputAssistantRecordCondition = new System.Windows.Forms.Button();
            this._comboBoxResolution = new System.Windows.Forms.ComboBox();
            this._labelResolution = new System.Windows.Forms.Label();
            this._checkBoxAutostart = new System.Windows.Forms.CheckBox();
            this._tbPostTrigger = new PELTELOR.ElreVia.Trace.Configuration.Common.IntegerTextBox();
            this._labelRecordCondition = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this._groupBoxRecordSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelTriggerVariable
            // 
            resources.ApplyResources(this._panelTriggerVariable, "_panelTriggerVariable");
            this._panelTriggerVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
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
            this._cmbTriggerEdge.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTriggerEdge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbTriggerEdge, "_cmbTriggerEdge");
            this._cmbTriggerEdge.Name = "_cmbTriggerEdge";
            this.m_tt.SetToolTip(this._cmbTriggerEdge, resources.GetString("_cmbTriggerEdge.ToolTip"));
            this._cmbTriggerEdge.SelectedIndexChanged += new System.EventHandler(this._cbTriggerEdge_SelectedIndexChanged);
            // 
            // _labelTriggerEdge
            // 
            resources.ApplyResources(this._labelTriggerEdge, "_labelTriggerEdge");
            this._labelTriggerEdge.Name = "_labelTriggerEdge";
            // 
            // _cmbTask
            // 
            resources.ApplyResources(this._cmbTask, "_cmbTask");
            this._cmbTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbTask.Name = "_cmbTask";
            this.m_tt.SetToolTip(this._cmbTask, resources.GetString("_cmbTask.ToolTip"));
            this._cmbTask.SelectedIndexChanged += new System.EventHandler(this._cmbTask_SelectedIndexChanged);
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
            this._btLaunchInputAssistantTrigger.Click += new System.EventHandler(this._btLaunchInputAssistantTrigger_Click);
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
            this._tbComment.TextChanged += new System.EventHandler(this._tbComment_TextChanged);
            // 
            // _groupBoxRecordSettings
            // 
            this._groupBoxRecordSettings.Controls.Add(this._tbTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this._panelTriggerLevelVariable);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this._TriggerLabel);
            this._groupBoxRecordSettings.Controls.Add(this._lblGenerateVisuPOU);
            this._groupBoxRecordSettings.Controls.Add(this._checkBoxGenerateVisuPOU);
            this._groupBoxRecordSettings.Controls.Add(this._lblAutostart);
            this._groupBoxRecordSettings.Controls.Add(this._lblEnableTrigger);
            this._groupBoxRecordSettings.Controls.Add(this._cbEnableTrigger);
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
            this._groupBoxRecordSettings.Controls.Add(this._labelTriggerLevel);
            this._groupBoxRecordSettings.Controls.Add(this._labelRecordCondition);
            this._groupBoxRecordSettings.Controls.Add(this._btLaunchInputAssistantTrigger);
            resources.ApplyResources(this._groupBoxRecordSettings, "_groupBoxRecordSettings");
            this._groupBoxRecordSettings.Name = "_groupBoxRecordSettings";
            this._groupBoxRecordSettings.TabStop = false;
            // 
            // _tbTriggerLevel
            // 
            resources.ApplyResources(this._tbTriggerLevel, "_tbTriggerLevel");
            this._tbTriggerLevel.Name = "_tbTriggerLevel";
            this._tbTriggerLevel.TextChanged += new System.EventHandler(this._tbTriggerLevel_TextChanged);
            this._tbTriggerLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this._tbTriggerLevel_KeyDown);
            // 
            // _panelTriggerLevelVariable
            // 
            resources.ApplyResources(this._panelTriggerLevelVariable, "_panelTriggerLevelVariable");
            this._panelTriggerLevelVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelTriggerLevelVariable.Name = "_panelTriggerLevelVariable";
            // 
            // _btLaunchInputAssistantTriggerLevel
            // 
            resources.ApplyResources(this._btLaunchInputAssistantTriggerLevel, "_btLaunchInputAssistantTriggerLevel");
            this._btLaunchInputAssistantTriggerLevel.Name = "_btLaunchInputAssistantTriggerLevel";
            this._btLaunchInputAssistantTriggerLevel.Click += new System.EventHandler(this._btLaunchInputAssistantTriggerLevel_Click);
            // 
            // _TriggerLabel
            // 
            resources.ApplyResources(this._TriggerLabel, "_TriggerLabel");
            this._TriggerLabel.Name = "_TriggerLabel";
            // 
            // _lblGenerateVisuPOU
            // 
            resources.ApplyResources(this._lblGenerateVisuPOU, "_lblGenerateVisuPOU");
            this._lblGenerateVisuPOU.Name = "_lblGenerateVisuPOU";
            // 
            // _checkBoxGenerateVisuPOU
            // 
            resources.ApplyResources(this._checkBoxGenerateVisuPOU, "_checkBoxGenerateVisuPOU");
            this._checkBoxGenerateVisuPOU.Name = "_checkBoxGenerateVisuPOU";
            this.m_tt.SetToolTip(this._checkBoxGenerateVisuPOU, resources.GetString("_checkBoxGenerateVisuPOU.ToolTip"));
            this._checkBoxGenerateVisuPOU.UseVisualStyleBackColor = true;
            this._checkBoxGenerateVisuPOU.CheckedChanged += new System.EventHandler(this._checkBoxGenerateVisuPOU_CheckedChanged);
            // 
            // _lblAutostart
            // 
            resources.ApplyResources(this._lblAutostart, "_lblAutostart");
            this._lblAutostart.Name = "_lblAutostart";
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
            this._cbEnableTrigger.CheckedChanged += new System.EventHandler(this._cbEnableTrigger_CheckedChanged);
            // 
            // m_lbPostTriggerDur
            // 
            resources.ApplyResources(this.m_lbPostTriggerDur, "m_lbPostTriggerDur");
            this.m_lbPostTriggerDur.Name = "m_lbPostTriggerDur";
            // 
            // _panelRecordCondition
            // 
            resources.ApplyResources(this._panelRecordCondition, "_panelRecordCondition");
            this._panelRecordCondition.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelRecordCondition.Name = "_panelRecordCondition";
            // 
            // _btAdvanced
            // 
            resources.ApplyResources(this._btAdvanced, "_btAdvanced");
            this._btAdvanced.Name = "_btAdvanced";
            this._btAdvanced.Click += new System.EventHandler(this._btAdvanced_Click);
            // 
            // _cbTriggerSignal
            // 
            this._cbTriggerSignal.BackColor = System.Drawing.SystemColors.Control;
            this._cbTriggerSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbTriggerSignal, "_cbTriggerSignal");
            this._cbTriggerSignal.FormattingEnabled = true;
            this._cbTriggerSignal.Items.AddRange(new object[] {
            resources.GetString("_cbTriggerSignal.Items"),
            resources.GetString("_cbTriggerSignal.Items1")});
            this._cbTriggerSignal.Name = "_cbTriggerSignal";
            this._cbTriggerSignal.SelectedIndexChanged += new System.EventHandler(this._cbTriggerSignal_SelectedIndexChanged);
            // 
            // _btLaunchInputAssistantRecordCondition
            // 
            resources.ApplyResources(this._btLaunchInputAssistantRecordCondition, "_btLaunchInputAssistantRecordCondition");
            this._btLaunchInputAssistantRecordCondition.Name = "_btLaunchInputAssistantRecordCondition";
            this._btLaunchInputAssistantRecordCondition.Click += new System.EventHandler(this._btLaunchInputAssistantRecordCondition_Click);
            // 
            // _comboBoxResolution
            // 
            resources.ApplyResources(this._comboBoxResolution, "_comboBoxResolution");
            this._comboBoxResolution.DisplayMember = "1";
            this._comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxResolution.Items.AddRange(new object[] {
            resources.GetString("_comboBoxResolution.Items"),
            resources.GetString("_comboBoxResolution.Items1")});
            this._comboBoxResolution.Name = "_comboBoxResolution";
            this.m_tt.SetToolTip(this._comboBoxResolution, resources.GetString("_comboBoxResolution.ToolTip"));
            this._comboBoxResolution.ValueMember = "1";
            this._comboBoxResolution.SelectedIndexChanged += new System.EventHandler(this._comboBoxResolution_SelectedIndexChanged);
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
            this._checkBoxAutostart.CheckedChanged += new System.EventHandler(this._checkBoxAutostart_CheckedChanged);
            // 
            // _tbPostTrigger
            // 
            this._tbPostTrigger.AllowNegativeValues = false;
            resources.ApplyResources(this._tbPostTrigger, "_tbPostTrigger");
            this._tbPostTrigger.Name = "_tbPostTrigger";
            this.m_tt.SetToolTip(this._tbPostTrigger, resources.GetString("_tbPostTrigger.ToolTip"));
            this._tbPostTrigger.TextChanged += new System.EventHandler(this._tbPostTrigger_TextChanged);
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
            // RecordSettingsControl
            // 
            this.Controls.Add(this._groupBoxRecordSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "RecordSettingsControl";
            this._groupBoxRecordSettings.ResumeLayout(false);
            this._groupBoxRecordSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion Component Designer generated code
		#endregion private members

		#region IRecordSettingsControlModelListener Members
		/// <summary>
		/// This method is called when an component , defined in parameter
		/// <paramref name=" editorPosition" />, should be enabled or disabled.
		/// </summary>
		/// <param name="editorPosition">the position of the component</param>
		/// <param name="bEnable">
		/// <code>True</code>, if the component shoalb be enabled, <code>false</code>
		/// if disabled.
		/// </param>
		public void SetEnabled(EditorPosition editorPosition, bool bEnable)
		{
			// Each case switches an input together with its label, so the two always share one
			// state. EditorPosition values that are not listed here are ignored.
			switch (editorPosition)
			{
				case EditorPosition.Trigger:
					_cbEnableTrigger.Enabled = bEnable;
					_lblEnableTrigger.Enabled = bEnable;
					break;
				case EditorPosition.TriggerVariable:
					_cbTriggerSignal.Enabled = bEnable;
					_TriggerLabel.Enabled = bEnable;
					// The editor may not exist yet when the controller first sets states, so both
					// the wrapper and its hosted control are checked.
					if (this._editorTriggerVariable != null && this._editorTriggerVariable.Control != null)
					{
						this._editorTriggerVariable.Control.Enabled = bEnable;
						// ReadOnly is kept as the inverse of Enabled, so a disabled editor also
						// rejects typing. ShowTriggerVariable lifts this flag for a moment when it
						// writes the text.
						this._editorTriggerVariable.ReadOnly = !bEnable;
					}
					// The button state also decides whether OnKeyDown treats F2 in the
					// trigger-variable editor as a request for the input assistant.
					this._btLaunchInputAssistantTrigger.Enabled = bEnable;
					break;

				case EditorPosition.TriggerEdge:
					this._cmbTriggerEdge.Enabled = bEnable;
					this._labelTriggerEdge.Enabled = bEnable;
					break;
				
				case EditorPosition.PostTrigger:
					this._tbPostTrigger.Enabled = bEnable;
					this._lbPostTrigger.Enabled = bEnable;
					m_lbPostTriggerDur.Enabled = bEnable;
					break;
			
				case EditorPosition.TriggerLevel:
					this._tbTriggerLevel.Enabled = bEnable;
					this._labelTriggerLevel.Enabled = bEnable;
					if (this._editorTriggerLevelVariable != null && this._editorTriggerLevelVariable.Control != null)
					{
						this._editorTriggerLevelVariable.Control.Enabled = bEnable;
						this._editorTriggerLevelVariable.ReadOnly = !bEnable;
					}
					// Disabling this button also makes OnKeyDown report Undefined for keys typed
					// into the trigger-level editor.
					this._btLaunchInputAssistantTriggerLevel.Enabled = bEnable;
					break;

				case EditorPosition.Task:
					this._cmbTask.Enabled = bEnable;
					this._TaskLabel.Enabled = bEnable;
					break;

				case EditorPosition.RecordCondition:
					if (this._editorRecordCondition != null && this._editorRecordCondition.Control != null)
					{
						this._editorRecordCondition.Control.Enabled = bEnable;
						this._editorRecordCondition.ReadOnly = !bEnable;
					}
					_labelRecordCondition.Enabled = bEnable;
					break;

				case EditorPosition.Comment:
					this._tbComment.Enabled = bEnable;
					this._lbComment.Enabled = bEnable;
					break;

				case EditorPosition.Resolution:
					this._comboBoxResolution.Enabled = bEnable;
					this._labelResolution.Enabled = bEnable;
					break;

				// The PersistentRecord position drives the autostart label and checkbox. The
				// layout engine reserves their bottom row only while both are visible.
				case EditorPosition.PersistentRecord:
					this._lblAutostart.Enabled = bEnable;
					this._checkBoxAutostart.Enabled = bEnable;
					break;

                case EditorPosition.GenerateVisuCode:
					this._lblGenerateVisuPOU.Enabled = bEnable;
					this._checkBoxGenerateVisuPOU.Enabled = bEnable;
                    break;
			}
		}

		/// <summary>
		/// This method is called when an component , defined in parameter
		/// <paramref name=" editorPosition" />, should be visible or hidden.
		/// </summary>
		/// <param name="editorPosition">the position of the component</param>
		/// <param name="bVisible">
		/// <code>True</code>, if the component should be visible, <code>false</code>
		/// if hidden.
		/// </param>
		public void SetVisible(EditorPosition editorPosition, bool bVisible)
		{
			// Visibility set here is read back by the layout engine, ShowTriggerLevel,
			// TriggerLevel_TextChanged and ShowError to choose which variant to use.
			// EditorPosition values that are not listed are ignored.
			switch (editorPosition)
			{
				case EditorPosition.ParameterSelection:
					this._cbTriggerSignal.Visible = bVisible;
					// The signal combo and the static trigger label swap places: showing one hides
					// the other.
					this._TriggerLabel.Visible = !bVisible;
					break;
				case EditorPosition.Trigger:
					this._cbEnableTrigger.Visible = bVisible;
					this._lblEnableTrigger.Visible = bVisible;
					break;
				case EditorPosition.TriggerVariable:
					this._cbTriggerSignal.Visible = bVisible;
					_panelTriggerVariable.Visible = bVisible;
					// There is no null check here, so InitializeTriggerVariableSelection must run
					// before this position is made visible or hidden.
					_editorTriggerVariable.Control.Visible = bVisible;
					_btLaunchInputAssistantTrigger.Visible = bVisible;
					break;

				case EditorPosition.TriggerEdge:
					this._cmbTriggerEdge.Visible = bVisible;
					this._labelTriggerEdge.Visible = bVisible;
					break;
				
				case EditorPosition.PostTrigger:
					this._tbPostTrigger.Visible = bVisible;
					this._lbPostTrigger.Visible = bVisible;
					m_lbPostTriggerDur.Visible = bVisible;
					break;
			
				case EditorPosition.TriggerLevel:
					// This case sets the text box and the variable panel to the same visibility. A
					// following TriggerLevelVariable call then picks one of them, so the two calls
					// must come in that order.
					this._tbTriggerLevel.Visible = bVisible;
					this._panelTriggerLevelVariable.Visible = bVisible;
					this._labelTriggerLevel.Visible = bVisible;
				// Needs the trigger-level editor to exist, just as in the TriggerLevelVariable
				// case below.
				this._editorTriggerLevelVariable.Control.Visible = bVisible;
					this._btLaunchInputAssistantTriggerLevel.Visible = bVisible;
					break;
				case EditorPosition.TriggerLevelVariable:
					// Showing the variable editor hides the plain text box, and hiding the editor
					// shows the box again. ShowTriggerLevel and the layout engine depend on
					// exactly one of them being visible.
					this._editorTriggerLevelVariable.Control.Visible = bVisible;
					this._btLaunchInputAssistantTriggerLevel.Visible = bVisible;
					this._panelTriggerLevelVariable.Visible = bVisible;
					// if variable version is visible, disable parameter version
                    this._tbTriggerLevel.Visible = !bVisible;
					break;

				case EditorPosition.Resolution:
					this._comboBoxResolution.Visible = bVisible;
					this._labelResolution.Visible = bVisible;
					break;

				case EditorPosition.PersistentRecord:
					this._lblAutostart.Visible = bVisible;
					this._checkBoxAutostart.Visible = bVisible;
					break;

                case EditorPosition.GenerateVisuCode:
					this._lblGenerateVisuPOU.Visible = bVisible;
					this._checkBoxGenerateVisuPOU.Visible = bVisible;
                    break;
			}
		}
        
		/// <summary>
		/// This method is called when an error message, defined in parameter
		/// <paramref name="stErrorMsg"/>, shoud be presented to the user at
		/// the position <paramref name="editorPosition" />
		/// </summary>
		/// <param name="editorPosition">the position of the component</param>
		/// <param name="stErrorMsg">the error message</param>
		public void ShowError(EditorPosition editorPosition, String stErrorMsg)
		{
			// Puts an error icon at the left of the control for each position. The editor
			// positions attach the icon to the host panel rather than to the editor.
			switch (editorPosition)
			{
                case EditorPosition.Task:
                    _errorProvider.SetError(this._cmbTask, stErrorMsg);
                    _errorProvider.SetIconAlignment(this._cmbTask, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.TriggerVariable:
                    _errorProvider.SetError(this._panelTriggerVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(this._panelTriggerVariable, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.TriggerLevel:
                    // Both trigger-level variants are checked separately, so the message lands on
                    // whichever one is visible, or on both if both happen to be shown.
                    if (_tbTriggerLevel.Visible)
                    {
                        _errorProvider.SetError(this._tbTriggerLevel, stErrorMsg);
                        _errorProvider.SetIconAlignment(this._tbTriggerLevel, ErrorIconAlignment.MiddleLeft);
                    }
                    if (_panelTriggerLevelVariable.Visible)
                    {
                        _errorProvider.SetError(this._panelTriggerLevelVariable, stErrorMsg);
                        _errorProvider.SetIconAlignment(this._panelTriggerLevelVariable, ErrorIconAlignment.MiddleLeft);
                    }
                    break;

                case EditorPosition.PostTrigger:
                    _errorProvider.SetError(this._tbPostTrigger, stErrorMsg);
                    _errorProvider.SetIconAlignment(this._tbPostTrigger, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.RecordCondition:
                    _errorProvider.SetError(this._panelRecordCondition, stErrorMsg);
                    _errorProvider.SetIconAlignment(this._panelRecordCondition, ErrorIconAlignment.MiddleLeft);
                    break;

                case EditorPosition.Resolution:
                    _errorProvider.SetError(this._comboBoxResolution, stErrorMsg);
                    _errorProvider.SetIconAlignment(this._comboBoxResolution, ErrorIconAlignment.MiddleLeft);
                    break;

                // These positions, and any other value, show no icon at all.
                case EditorPosition.ParameterSelection:
                case EditorPosition.TriggerEdge:
                case EditorPosition.Trigger:
                default:
                    break;
            }
        }

		/// <summary>
		/// This method is called when text of the editor at the input position
		/// <paramref name="inputPosition" /> should be selected.
		/// </summary>
		/// <param name="inputPosition">this position of the control</param>
		/// <param name="sOffset">start position of the selected text</param>
		/// <param name="nLength">number of chracters of the selected text</param>
		public void Select(InputPosition inputPosition, short sOffset, int nLength)
		{
			// A selection is applied only for a positive length and a non-negative offset. For
			// example, offset 3 with length 0 does nothing at all.
			if ((nLength > 0) && (sOffset >= 0))
			{
				// The matching editor must already have been created. Input positions other than
				// these three are ignored.
				switch (inputPosition)
				{
					case InputPosition.TriggerVariable:
						this._editorTriggerVariable.Select(sOffset, nLength);
						break;

					case InputPosition.TriggerLevel:
						this._editorTriggerLevelVariable.Select(sOffset, nLength);
						break;

					case InputPosition.RecordCondition:
						this._editorRecordCondition.Select(sOffset, nLength);
						break;
				}
			}
		}

		/// <summary>
		/// This method is called when trigger signal should be presented in the dialog.
		/// <see cref="PELTELOR.ElreVia.Trace.Configuration.Common.ESignal" />
		/// <paramref name="signal">the signal</paramref>
		/// </summary>
		public void ShowSignal(PELTELOR.ElreVia.Trace.Configuration.Common.ESignal eSignal)
		{
			// Casts the enum straight to the combo index, while ShowTriggerSignal maps Parameter
			// to index 1 and every other value to 0.
			_bFromController = true;
			// The finally lowers the flag even when the SelectedIndex setter throws, for example
			// because an index is outside the combo's two items.
			try
			{
				this._cbTriggerSignal.SelectedIndex = (int)eSignal;
			}
			finally { _bFromController = false; }
		}
		#endregion IRecordSettingsControlModelListener members

		#region IRecordSettingsControlViewListener members

		/// <summary>
		/// This method should be called it the dialog pane shoulb be initialized for
		/// the trigger variable selction.
		/// <paramref name="inputAssistantCategories">An array of input assistant categoriess</paramref>
		/// <paramref name="callback">the IntelliSenseCallback object</paramref>
		/// </summary>
		public void InitializeTriggerVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
		{
			// Creates the editor only once, so repeated calls neither replace the editor nor
			// attach its handlers a second time.
			if (_editorTriggerVariable == null)
			{
				_editorTriggerVariable = Utils.CreateIECEditor(_panelTriggerVariable, new EventHandler(TriggerVariable_TextChanged), true, inputAssistantCategories, callback);
				// All three editors share OnKeyDown, which tells them apart by comparing the
				// sender with each editor field.
				_editorTriggerVariable.KeyDown += new KeyEventHandler(OnKeyDown);
			}
		}

		/// <summary>
		/// This method should be called it the dialog pane shoulb be initialized for
		/// the trigger level variable selction.
		/// <paramref name="inputAssistantCategories">An array of input assistant categoriess</paramref>
		/// <paramref name="callback">the IntelliSenseCallback object</paramref>
		/// </summary>
		public void InitializeTriggerLevelVariableSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
		{
			if (_editorTriggerLevelVariable == null)
			{
				// Text changes in this editor go to TriggerLevel_TextChanged. The plain text box
				// has its own handler, _tbTriggerLevel_TextChanged.
				_editorTriggerLevelVariable = Utils.CreateIECEditor(_panelTriggerLevelVariable, new EventHandler(TriggerLevel_TextChanged), true, inputAssistantCategories, callback); 
				_editorTriggerLevelVariable.KeyDown += new KeyEventHandler(OnKeyDown);
			}
		}

		/// <summary>
		/// This method should be called it the dialog pane shoulb be initialized for
		/// the record condition selction.
		/// <paramref name="inputAssistantCategories">An array of input assistant categoriess</paramref>
		/// <paramref name="callback">the IntelliSenseCallback object</paramref>
		/// </summary>
		public void InitializeRecordConditionSelection(IInputAssistantCategory[] inputAssistantCategories, IntelliSenseItemsCallback callback)
		{
			if (_editorRecordCondition == null)
			{
				// Same creation rule as the other two editors. Until this runs,
				// ShowRecordCondition and Select with RecordCondition have no editor to work on.
				_editorRecordCondition = Utils.CreateIECEditor(_panelRecordCondition, new EventHandler(RecordCondition_TextChanged), true, inputAssistantCategories, callback);
				_editorRecordCondition.KeyDown += new KeyEventHandler(OnKeyDown);
			}
		}
		#endregion IRecordSettingsControlViewListener members

		#region IRecordSettingsControl members

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the "enable trigger" setting.
		/// </summary>
		/// <param name="bEnabled">enable trigger</param>
		public void ShowTriggerEnabled(bool bEnabled)
		{
			_bFromController = true;
			try
			{
                // This handler does not test _bFromController, so this push still reaches
                // TriggerEnabledChanged when a listener is set.
                this._cbEnableTrigger.Checked = bEnabled;
				
			}
			finally { _bFromController = false; }
		}
		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the "mode of trigger signal" setting.
		/// </summary>
		/// <param name="eSignal">the signal</param>
		public void ShowTriggerSignal(ESignal eSignal)
		{
			_bFromController = true;
			try
			{
				// Combo index 1 stands for Parameter, and every other signal shows index 0.
				if (ESignal.Parameter == eSignal)
				{
					_cbTriggerSignal.SelectedIndex = 1;
				}
				else
				{
					_cbTriggerSignal.SelectedIndex = 0;
				}
				
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the trigger variable setting.
		/// </summary>
		/// <param name="stVariable">the variable name</param>
		public void ShowTriggerVariable(String stVariable)
		{
			_bFromController = true;
			try
			{
				// Saves ReadOnly, lifts it for the write and then restores it. This way a disabled
				// editor still shows the value coming from the model.
				bool bReadOnly = _editorTriggerVariable.ReadOnly;
				_editorTriggerVariable.ReadOnly = false;
				_editorTriggerVariable.Text = stVariable;
				_editorTriggerVariable.ReadOnly = bReadOnly;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the trigger level setting.
		/// </summary>
		/// <param name="stValue">the value of the trigger level</param>
		public void ShowTriggerLevel(String stValue)
		{
			_bFromController = true;
			try
			{
				// Writes to each trigger-level variant that is visible. The one that is hidden
				// keeps its old text.
				if (_tbTriggerLevel.Visible)
				{
					_tbTriggerLevel.Text = stValue;
				}
				// Unlike the text box, the editor may not exist yet, so it is checked for null
				// first.
				if (_editorTriggerLevelVariable != null && _editorTriggerLevelVariable.Control.Visible)
				{
					bool bReadOnly = _editorTriggerLevelVariable.ReadOnly;
					_editorTriggerLevelVariable.ReadOnly = false;
					_editorTriggerLevelVariable.Text = stValue;
					_editorTriggerLevelVariable.ReadOnly = bReadOnly;
				}
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the record condition setting.
		/// </summary>
		/// <param name="stVariable">the record condition</param>
		public void ShowRecordCondition(String stVariable)
		{
			_bFromController = true;
			try
			{
				// The editor must already have been created by InitializeRecordConditionSelection.
				_editorRecordCondition.Text = stVariable;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the autostart setting.
		/// </summary>
		/// <param name="bAutostart">the autostart option</param>
		public void ShowAutostartOption(bool bAutostart)
		{
			_bFromController = true;
			try
			{
				this._checkBoxAutostart.Checked = bAutostart;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the GenerateVisuCode setting.
		/// </summary>
		/// <param name="bGenerateVisuCode">generate online visualization POU</param>
		public void ShowGenerateVisuCode(bool bGenerateVisuCode)
		{
			_bFromController = true;
			try
			{
				this._checkBoxGenerateVisuPOU.Checked = bGenerateVisuCode;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present the comment of the trace.
		/// </summary>
		/// <param name="stComment">the comment to be presented</param>
		public void ShowComment(String stComment)
		{
			_bFromController = true;
			try
			{
				_tbComment.Text = stComment;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present all posible trigger
		/// edges.
		/// </summary>
		/// <param name="triggerEdges">the triggerEdges</param>
		public void ShowTriggerEdges(System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Online.TriggerEdge> triggerEdges)
		{
			_bFromController = true;
			try
			{
				// The old items are cleared first, so repeated calls replace the list instead of
				// adding to it.
				this._cmbTriggerEdge.Items.Clear();
				
				foreach (PELTELOR.ElreVia.Core.Online.TriggerEdge triggerEdge in triggerEdges)
				{
					String stName = Utils.GetLocalizedName(triggerEdge);
					// An edge is added only when it has both a localized name and an icon. The
					// positional mapping to TriggerEdge values holds only while the kept edges
					// follow one another in value order, starting at value 1.
					if (!String.IsNullOrEmpty(stName))
					{
						Icon icon = Utils.GetIcon(triggerEdge);
						if (icon != null)
						{
							PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem item = new PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem(stName, icon, triggerEdge);
							this._cmbTriggerEdge.Items.Add(item);
						}
					}
				}
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the trigger edge setting.
		/// </summary>
		/// <param name="eTriggerEdge">the trigger edge</param>
		public void ShowTriggerEdge(PELTELOR.ElreVia.Core.Online.TriggerEdge eTriggerEdge)
		{
			_bFromController = true;
			try
			{
				// The combo index is the enum value minus one. For example, a value of 2 with
				// three items selects index 1, while 0 or 4 clears the selection.
				int iIndex = (int)eTriggerEdge;
				if (iIndex > 0 && iIndex <= this._cmbTriggerEdge.Items.Count)
				{
                    this._cmbTriggerEdge.SelectedIndex = iIndex - 1;
				}
				else
				{
					// Index -1 leaves the combo with no selection.
					this._cmbTriggerEdge.SelectedIndex = -1;
				}
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present the resolution.
		/// </summary>
		/// <param name="eResolution">the resolution</param>
		public void ShowResolution(Resolution eResolution)
		{
			_bFromController = true;
			try
			{
				// The enum value is used directly as the index into the two resource items.
				this._comboBoxResolution.SelectedIndex = (int)eResolution;
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present all posible tasks.
		/// </summary>
		/// <param name="allTasks">the list of available tasks</param>
		public void ShowTasks(System.Collections.Generic.ICollection<PELTELOR.ElreVia.Trace.Configuration.Common.Task.ITaskWrapper> allTasks)
		{
			_bFromController = true;
			
			try
			{
				// Clearing happens before the null check, so a null collection leaves an empty
				// task list.
				this._cmbTask.Items.Clear();
				if (allTasks != null)
				{
					// The icon is loaded once per call and shared by all items.
					Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Trace.Resources.TaskSmall.ico");
					foreach (ITaskWrapper task in allTasks)
					{
						IconComboBoxItem item = new IconComboBoxItem(task.Name, icon, task);
						this._cmbTask.Items.Add(item);
					}
				} 
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the task setting.
		/// </summary>
		/// <param name="task">the task</param>
		public void ShowTask(PELTELOR.ElreVia.Trace.Configuration.Common.Task.ITaskWrapper task)
		{
			_bFromController = true;
			try
			{
				bool bFound = false;
				int iIndex = 0;
				// Searches the items in order and stops at the first one whose task name equals
				// the name of the given task. The task must not be null.
				while (!bFound && iIndex < this._cmbTask.Items.Count)
				{
					PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem item = this._cmbTask.Items[iIndex] as PELTELOR.ElreVia.Controls.Controls.IconComboBoxItem;
					// Entries that are not IconComboBoxItem are stepped over, not treated as a
					// match.
					if (item == null)
					{
						// Hack: Somethimes combobox items are empty?!
						iIndex++;
						continue;
					}
					ITaskWrapper comboBoxTask = item.Tag as ITaskWrapper;
					// Items whose Tag is not an ITaskWrapper are stepped over too, so reading Name
					// below never meets a null wrapper.
					if (comboBoxTask == null)
					{
						// Hack: item.Tag was null and throws later null reference!
						iIndex++;
						continue;
					}
					bFound = comboBoxTask.Name.Equals(task.Name);
					if (!bFound)
					{
						iIndex++;
					}
				}
				// When no item matches, the current selection is left as it was.
				if (bFound)
				{
					_cmbTask.SelectedIndex = iIndex;
				}
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the post trigger setting.
		/// </summary>
		/// <param name="uiValue">the sample count for cyclic post trigger recording</param>
		public void ShowPostTrigger(UInt32 uiValue)
		{
			_bFromController = true;
			try
			{
				// The sample count is shown as plain decimal text. Its TextChanged event is
				// suppressed by the flag.
				_tbPostTrigger.Text = uiValue.ToString();
			}
			finally { _bFromController = false; }
		}

		/// <summary>
		/// Call this method from anyone who wants to present information about
		/// the buffer duration as a text.
		/// </summary>
		/// <param name="stDuration">the buffer duration</param>
		public void ShowBufferDuration(String stDuration)
		{
			// No flag is raised here, because the label has no change handler registered.
			m_lbPostTriggerDur.Text = stDuration;
		}
		#endregion IRecordSettingsControl members

		#region Event handlers
		/// <summary>
		/// Called when the autostart setting has changed.
		/// </summary>
		private void _checkBoxAutostart_CheckedChanged(object sender, System.EventArgs e)
		{
			// This guard pattern is shared by the change handlers: an update fired by a Show*
			// method, or a missing listener, forwards nothing.
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.AutostartOptionChanged(_checkBoxAutostart.Checked);
			}
		}

		private void _checkBoxGenerateVisuPOU_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.GenerateVisuCodeChanged(_checkBoxGenerateVisuPOU.Checked);
			}
		}

		/// <summary>
		/// Called when the content of the comment-textbox has changed.
		/// </summary>
		private void _tbComment_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.CommentChanged(_tbComment.Text);
			}
		}

		/// <summary>
		/// Called when the trigger edge setting has changed.
		/// </summary>
		private void _cbTriggerEdge_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// Turns the zero-based index back into an enum value by adding one. With no
				// selection, -1 becomes 0.
				_recordSettingsControlViewListener.TriggerEdgeChanged((PELTELOR.ElreVia.Core.Online.TriggerEdge)(this._cmbTriggerEdge.SelectedIndex + 1));
			}
		}

		/// <summary>
		/// Called when the resolution setting has changed.
		/// </summary>
		private void _comboBoxResolution_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// The index is cast straight to Resolution, the reverse of ShowResolution.
				Resolution eResolution = (Resolution)this._comboBoxResolution.SelectedIndex;
				_recordSettingsControlViewListener.ResolutionChanged(eResolution);
			}
		}

		/// <summary>
		/// Called when the trigger variable setting has changed.
		/// </summary>
		private void TriggerVariable_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// The editor text is trimmed before it is forwarded, so spaces at the start or end
				// never reach the controller.
				_recordSettingsControlViewListener.TriggerVariableChanged(_editorTriggerVariable.Text.Trim());
			}
		}

		/// <summary>
		/// Called when the trigger level setting has changed.
		/// </summary>
		private void TriggerLevel_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// Stays null when neither variant is visible, and then nothing is forwarded.
				String stValue = null;
				if (_tbTriggerLevel.Visible)
				{
					stValue = _tbTriggerLevel.Text;
				}
				// Checked second, so when both variants are visible the editor text wins over the
				// text box.
				if (_editorTriggerLevelVariable != null && _editorTriggerLevelVariable.Control.Visible)
				{
					stValue = _editorTriggerLevelVariable.Text;
				}
				if (stValue != null)
				{
					_recordSettingsControlViewListener.TriggerLevelChanged(stValue.Trim());
				}
			}
		}

		/// <summary>
		/// Called when the Input Assistant should be launched for the trigger level variable.
		/// </summary>
		private void _btLaunchInputAssistantTriggerLevel_Click(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// The control passes itself, together with the kind of variable, so the listener
				// knows which editor the assistant should fill.
				_recordSettingsControlViewListener.LauchInputAssistant(this, EKindOfVariable.TriggerLevelVariable);
			}
		}

		/// <summary>
		/// Called when the record condition has changed.
		/// </summary>
		private void RecordCondition_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.RecordConditionChanged(_editorRecordCondition.Text.Trim());
			}
		}

		/// <summary>
		/// Called when the task setting has changed.
		/// </summary>
		private void _cmbTask_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// A missing selection, or an item of another type, forwards nothing. A Tag that is
				// not an ITaskWrapper is forwarded as null.
				IconComboBoxItem item = this._cmbTask.SelectedItem as IconComboBoxItem;
				if (item != null)
				{
					ITaskWrapper task = item.Tag as ITaskWrapper;
					_recordSettingsControlViewListener.TaskChanged(task);
				}
			}
		}

		/// <summary>
		/// Called when the Input Assistant should be launched for the trigger variable.
		/// </summary>
		private void _btLaunchInputAssistantTrigger_Click(object sender, System.EventArgs e)
		{
			// Reached only by a click. F2 in the editor reaches the same call through OnKeyDown.
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.LauchInputAssistant(this, EKindOfVariable.TriggerVariable);
			}
		}

		/// <summary>
		/// Called when the Input Assistant should be launched for record condition.
		/// </summary>
		private void _btLaunchInputAssistantRecordCondition_Click(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.LauchInputAssistant(this, EKindOfVariable.RecordCondition);
			}
		}

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Find IECTextbox sender
			EKindOfVariable kindOfVariable = EKindOfVariable.Undefined;
			// A kind is chosen only when the key came from that editor and its assistant button is
			// enabled. Otherwise the kind stays Undefined.
			if (sender == this._editorTriggerVariable && _btLaunchInputAssistantTrigger.Enabled)
			{
				kindOfVariable = EKindOfVariable.TriggerVariable;
			}
			else if (sender == this._editorRecordCondition && _btLaunchInputAssistantRecordCondition.Enabled)
			{
				kindOfVariable = EKindOfVariable.RecordCondition;
			}
			else if (sender == this._editorTriggerLevelVariable && _btLaunchInputAssistantTriggerLevel.Enabled)
			{
				kindOfVariable = EKindOfVariable.TriggerLevelVariable;
			}
			// Runs for every key press in any of the three editors, before the F2 check.
			_recordSettingsControlViewListener.BeforeVariableSelection(kindOfVariable);
			if (System.Windows.Forms.Keys.F2 == e.KeyCode)
			{
				if (kindOfVariable != EKindOfVariable.Undefined)
				{
					if (_recordSettingsControlViewListener != null)
					{
						_recordSettingsControlViewListener.LauchInputAssistant(this, kindOfVariable);
					}
				}
				// F2 is marked handled even when no kind was found, so the editor never acts on
				// it.
				e.Handled = true;
			}
		}

		private void _cbTriggerSignal_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// The selected index is cast straight to ESignal, the reverse of ShowSignal.
				PELTELOR.ElreVia.Trace.Configuration.Common.ESignal eSignal = (PELTELOR.ElreVia.Trace.Configuration.Common.ESignal)_cbTriggerSignal.SelectedIndex;
				_recordSettingsControlViewListener.TriggerSignalChanged(eSignal);
			}
		}

		private void _tbPostTrigger_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// Forwards the trimmed text as typed, and the controller does any parsing.
				_recordSettingsControlViewListener.PostTriggerChanged(_tbPostTrigger.Text.Trim());
			}
		}

		private void _tbTriggerLevel_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController && _recordSettingsControlViewListener != null)
			{
				// This handler serves the plain text box only. Text changes in the level editor go
				// through TriggerLevel_TextChanged.
				_recordSettingsControlViewListener.TriggerLevelChanged(_tbTriggerLevel.Text.Trim());
			}
		}

		private void _btAdvanced_Click(object sender, System.EventArgs e)
		{
			// Opening the dialog depends only on a listener being present.
			if (_recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.OpenAdvancedSettingsDialog(this);
			}
		}

		private void _tbTriggerLevel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Editing and cursor keys are always let through.
			bool bAllowKey = System.Windows.Forms.Keys.Back == e.KeyCode ||
				System.Windows.Forms.Keys.Left == e.KeyCode ||
				System.Windows.Forms.Keys.Right == e.KeyCode ||
				System.Windows.Forms.Keys.Home == e.KeyCode ||
				System.Windows.Forms.Keys.End == e.KeyCode ||
				System.Windows.Forms.Keys.Delete == e.KeyCode;
			if (!bAllowKey)
			{
				// KeyValue 48 to 57 are the top-row digit keys, Keys.D0 to Keys.D9.
				bAllowKey = 48 <= e.KeyValue && e.KeyValue <= 57;
			}
			if (!bAllowKey)
			{
				// KeyValue 96 to 105 are the numeric keypad digits, Keys.NumPad0 to Keys.NumPad9.
				bAllowKey = 96 <= e.KeyValue && e.KeyValue <= 105;
			}
			if (!bAllowKey)
			{
				// These are the Oem key codes for period, comma and minus, so decimal and negative
				// levels can be typed.
				bAllowKey = 190 == e.KeyValue || // .
					188 == e.KeyValue || // ,
	 				189 == e.KeyValue; // -
			}

			if (!bAllowKey)
			{
				// SuppressKeyPress stops the character from reaching the text box, on top of
				// marking the key handled.
				e.SuppressKeyPress = true;
				e.Handled = true;
			}
		}

		private void _cbEnableTrigger_CheckedChanged(object sender, System.EventArgs e)
		{
			// Forwards the checkbox state whenever a listener is set.
			if (_recordSettingsControlViewListener != null)
			{
				_recordSettingsControlViewListener.TriggerEnabledChanged(_cbEnableTrigger.Checked);
			}
		}
		#endregion Event handlers

        #region StaticObjects
        /// <summary>
        /// WinForms asks this property for the engine that arranges the child controls. Returning
        /// the custom engine replaces the default anchor and dock logic for this control.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new RecordSettingsControlLayoutEngine();
                }
                return _layoutEngine;
            }
        } 
        #endregion StaticObjects

        /// <summary>
        /// A static field, so one scanner is created for the type and shared by all instances.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner =
            ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(string.Empty, false, false, false, false);
        /// <summary>
        /// The as cast leaves this null when the created parser is not an IParser2.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IParser2 s_parser =
            ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(s_scanner) as IParser2;

        /// <summary>
        /// Arranges the children in fixed rows: label column on the left, inputs from column five,
        /// and the bottom rows stacked upward from the group box bottom.
        /// </summary>
        private class RecordSettingsControlLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// Read once in the constructor, so a later change in scaling is not applied to an
            /// engine that already exists.
            /// </summary>
            private float _fScaleFactorX;
            private float _fScaleFactorY;

            internal RecordSettingsControlLayoutEngine()
                : base()
            {
                SizeF scalefactors = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = scalefactors.Width;
                _fScaleFactorY = scalefactors.Height;
            }

            /// <summary>
            /// Truncates toward zero. At a factor of 1.25, ScaleHorizontally(21) gives 26.25, which
            /// becomes 26.
            /// </summary>
            private int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }

            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            /// <summary>
            /// Returns the larger width and the larger height, each taken on its own, so several
            /// calls build up a bounding size.
            /// </summary>
            private Size GetMaxTextSize(Control control, Size currMaxSize)
            {
                Size size = TextRenderer.MeasureText(control.Text, control.Font);
                int width = Math.Max(currMaxSize.Width, size.Width);
                int height = Math.Max(currMaxSize.Height, size.Height);

                return new Size(width, height);
            }

            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // The engine is only ever returned by RecordSettingsControl.LayoutEngine, so the
                // container is that control.
                RecordSettingsControl rsc = (RecordSettingsControl)container;

                Size maxSize = Size.Empty;

                // Some MeasureText-results are 0, if the textbox is invisible
                maxSize = GetMaxTextSize(rsc._lblEnableTrigger, maxSize);         // Enable Trigger
                maxSize = GetMaxTextSize(rsc._lbPostTrigger, maxSize);            // Post Trigger      
                maxSize = GetMaxTextSize(rsc._labelRecordCondition, maxSize);     // Record Condition 

                // Hidden labels are left out, so that they do not widen the label column.
                if (rsc._lblAutostart.Visible)
                    maxSize = GetMaxTextSize(rsc._lblAutostart, maxSize);           // Autostart
                if (rsc._lblGenerateVisuPOU.Visible)
                    maxSize = GetMaxTextSize(rsc._lblGenerateVisuPOU, maxSize);     // Generate Visualization POU

                // The widest label sets the width of the first column, and the tallest text sets
                // the height of every label.
                int iColumn1Width = maxSize.Width;
                int iTextBoxHeight = maxSize.Height;

                maxSize = Size.Empty;
                maxSize = GetMaxTextSize(rsc._btAdvanced, maxSize);               // Erweitert

                // Button width is the text width plus 5 scaled pixels on each side. At scale 1, a
                // 60-pixel caption gives 70.
                int iButtonWidth = maxSize.Width + 2 * ScaleVertically(5);        // Erweitert

                int iTextBoxHeight24 = ScaleVertically(24);
                // The checkbox is a square two pixels larger than the text height.
                int iCheckBoxWidth = iTextBoxHeight + ScaleVertically(2);

                int iXPosCols2To5 = ScaleHorizontally(8 + 6);
                int iRowHeight = ScaleVertically(21);
                int iComboBoxHeight = ScaleVertically(21);
                int iTextBoxHeightI = ScaleVertically(21);
                int iColumns3And4Width = ScaleVertically(106);
                int iSpaceBetweenRows = ScaleVertically(5);                       // Abstand zwischen Zeilen (in Pixel)
                int iSpaceBetweenColumns = ScaleHorizontally(8);                  // Abstand zwischen Spalten (in Pixel)
                int iButtonHeightFix = ScaleVertically(21);
                int iButtonWidthFix = ScaleHorizontally(24);

                // The input column starts after the left margin, the label column and one gap. At
                // scale 1 with 120-pixel labels, that is 14 + 120 + 8 = 142.
                int iXPosCol5 = iXPosCols2To5 + (iColumn1Width + iSpaceBetweenColumns);
                // At scale 1 each row advances by 21 + 5 = 26 pixels. Rows begin at 21, so the
                // comment row lands at 203.
                int iRowIncrementationValue =
                    Math.Max(iTextBoxHeightI, iComboBoxHeight) + iSpaceBetweenRows;
                int iGroupBoxWidth = rsc.Bounds.Width;
                // Subtracts the caption height, so the bottom rows stay inside the visible area of
                // the group box.
                int iGroupBoxHeight = rsc.Bounds.Height - SystemInformation.CaptionHeight;

                int iYpos = iRowHeight;

                // Groupbox
                Rectangle newBounds = rsc._groupBoxRecordSettings.Bounds;
                // The group box spans the full control, moved in by one scaled pixel.
                newBounds.X = ScaleHorizontally(1);
                newBounds.Y = 0;
                newBounds.Width = iGroupBoxWidth;
                newBounds.Height = rsc.Bounds.Height;
                rsc._groupBoxRecordSettings.Bounds = newBounds;

                // Enable trigger
                newBounds = rsc._lblEnableTrigger.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos;
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._lblEnableTrigger.Bounds = newBounds;

                // __EnableTrigger
                newBounds = rsc._cbEnableTrigger.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                newBounds.Width = iCheckBoxWidth;
                newBounds.Height = iCheckBoxWidth;
                rsc._cbEnableTrigger.Bounds = newBounds;

                // Trigger signal
                iYpos += iRowIncrementationValue;
                // Whichever of the signal combo or the static trigger label is visible takes the
                // trigger-signal slot.
                Control cbTriggerSignalOrLabel =
                    (rsc._cbTriggerSignal.Visible)
                    ? rsc._cbTriggerSignal
                    : rsc._TriggerLabel as Control;
                newBounds = cbTriggerSignalOrLabel.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos;
                newBounds.Width = iColumn1Width;
                newBounds.Height = iComboBoxHeight;
                cbTriggerSignalOrLabel.Bounds = newBounds;

                // Trigger variable
                newBounds = rsc._panelTriggerVariable.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                // Leaves room for the assistant button and three gaps. With a width of 500 and
                // column five at 142, the result is 500 - (142 + 24 + 24) = 310.
                int iPanelTriggerVariableWidth =
                    iGroupBoxWidth
                    - (iXPosCol5 + iButtonWidthFix + (3 * iSpaceBetweenColumns));
                newBounds.Width = iPanelTriggerVariableWidth;
                newBounds.Height = iTextBoxHeightI;
                // The editor may not exist yet, so only the panel is placed in that case.
                if (rsc._editorTriggerVariable != null)
                {
                    rsc._editorTriggerVariable.Bounds = newBounds;
                }
                rsc._panelTriggerVariable.Bounds = newBounds;

                // Trigger variable assistant
                newBounds = rsc._btLaunchInputAssistantTrigger.Bounds;
                // The button sits one gap to the right of the panel. In the example it starts at
                // 142 + 310 + 8 = 460 and ends 16 pixels before the right edge.
                newBounds.X = iXPosCol5 + iPanelTriggerVariableWidth + iSpaceBetweenColumns;
                newBounds.Y = iYpos;
                newBounds.Width = iButtonWidthFix;
                newBounds.Height = iButtonHeightFix;
                rsc._btLaunchInputAssistantTrigger.Bounds = newBounds;

                iYpos += iRowIncrementationValue;

                // Trigger edge
                newBounds = rsc._labelTriggerEdge.Bounds;
                newBounds.X = iXPosCols2To5;
                // Aligns the label's bottom with the bottom of the input. With a text height of
                // 15, the label moves down 21 - 15 = 6 pixels.
                newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._labelTriggerEdge.Bounds = newBounds;

                newBounds = rsc._cmbTriggerEdge.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                newBounds.Width = iColumns3And4Width;
                newBounds.Height = iComboBoxHeight;
                rsc._cmbTriggerEdge.Bounds = newBounds;

                iYpos += iRowIncrementationValue;

                // Post trigger
                newBounds = rsc._lbPostTrigger.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos + Math.Max(0, iTextBoxHeightI - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._lbPostTrigger.Bounds = newBounds;

                newBounds = rsc._tbPostTrigger.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                newBounds.Width = iColumns3And4Width;
                newBounds.Height = iTextBoxHeightI;
                rsc._tbPostTrigger.Bounds = newBounds;

                // Post trigger duration
                newBounds = rsc.m_lbPostTriggerDur.Bounds;
                // The duration label sits to the right of the post-trigger box and has the same
                // width.
                newBounds.X = iXPosCol5 + iColumns3And4Width + iSpaceBetweenColumns;
                newBounds.Y = iYpos + Math.Max(0, iTextBoxHeightI - iTextBoxHeight);
                newBounds.Width = iColumns3And4Width;
                newBounds.Height = iTextBoxHeight;
                rsc.m_lbPostTriggerDur.Bounds = newBounds;

                iYpos += iRowIncrementationValue;

                // Trigger level
                newBounds = rsc._labelTriggerLevel.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._labelTriggerLevel.Bounds = newBounds;

                bool bTriggerLevelVariable = false;
                // Picks the plain text box while it is visible, and otherwise the variable panel,
                // matching the choice made by SetVisible.
                Control triggerLevelControl = rsc._tbTriggerLevel;
                if (!triggerLevelControl.Visible)
                {
                    triggerLevelControl = rsc._panelTriggerLevelVariable;
                    bTriggerLevelVariable = true;
                }
                newBounds = triggerLevelControl.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                // The variable panel gets the wide editor width, the text box the narrow column
                // width.
                newBounds.Width = bTriggerLevelVariable ? iPanelTriggerVariableWidth : iColumns3And4Width;
                newBounds.Height = iTextBoxHeightI;
                triggerLevelControl.Bounds = newBounds;

                if (bTriggerLevelVariable)
                {
                    // When the text box is hidden, the trigger-level editor must already exist,
                    // because it is used here without a null check.
                    rsc._editorTriggerLevelVariable.Bounds = newBounds;

                    // Trigger level variable assistant
                    newBounds = rsc._btLaunchInputAssistantTriggerLevel.Bounds;
                    newBounds.X = iXPosCol5 + iPanelTriggerVariableWidth + iSpaceBetweenColumns;
                    newBounds.Y = iYpos;
                    newBounds.Width = iButtonWidthFix;
                    newBounds.Height = iButtonHeightFix;
                    rsc._btLaunchInputAssistantTriggerLevel.Bounds = newBounds;
                }

                iYpos += iRowIncrementationValue;

                // Task
                newBounds = rsc._TaskLabel.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._TaskLabel.Bounds = newBounds;

                newBounds = rsc._cmbTask.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                // The task combo is as wide as the editor panels, so its right edge lines up with
                // theirs.
                newBounds.Width = iPanelTriggerVariableWidth;
                newBounds.Height = iComboBoxHeight;
                rsc._cmbTask.Bounds = newBounds;

                iYpos += iRowIncrementationValue;

                // Record condition
                newBounds = rsc._labelRecordCondition.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._labelRecordCondition.Bounds = newBounds;

                // Record condition
                newBounds = rsc._panelRecordCondition.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iYpos;
                newBounds.Width = iPanelTriggerVariableWidth;
                newBounds.Height = iTextBoxHeightI;
                if (rsc._editorRecordCondition != null)
                {
                    rsc._editorRecordCondition.Bounds = newBounds;
                }
                rsc._panelRecordCondition.Bounds = newBounds;

                // Record condition
                newBounds = rsc._btLaunchInputAssistantRecordCondition.Bounds;
                newBounds.X = iXPosCol5 + iPanelTriggerVariableWidth + iSpaceBetweenColumns;
                newBounds.Y = iYpos;
                newBounds.Width = iButtonWidthFix;
                newBounds.Height = iButtonHeightFix;
                rsc._btLaunchInputAssistantRecordCondition.Bounds = newBounds;

                iYpos += iRowIncrementationValue;

                // Comment
                newBounds = rsc._lbComment.Bounds;
                newBounds.X = iXPosCols2To5;
                newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                newBounds.Width = iColumn1Width;
                newBounds.Height = iTextBoxHeight;
                rsc._lbComment.Bounds = newBounds;

                // Remembers where the comment row starts, because the comment box later stretches
                // down to the lowest free row.
                int iCommentPosY = iYpos;

                // refresh for botton controls
                iYpos = iGroupBoxHeight - iRowHeight;

                int iBottonControlsPosX = iXPosCols2To5;

                // Button: Erweitert...
                newBounds = rsc._btAdvanced.Bounds;
                // The advanced button sits on the bottom row, at the left margin.
                newBounds.X = iBottonControlsPosX;
                newBounds.Y = iYpos;
                newBounds.Width = iButtonWidth;
                newBounds.Height = iTextBoxHeight24;
                rsc._btAdvanced.Bounds = newBounds;

                iBottonControlsPosX += (iButtonWidth + iSpaceBetweenColumns);

                // The optional bottom rows are stacked upward from the button, and each one that
                // is visible pushes the next one higher.
                if (rsc._lblAutostart.Visible && rsc._checkBoxAutostart.Visible)
                {
                    // Persist
                    iYpos -= iRowIncrementationValue;
                    newBounds = rsc._lblAutostart.Bounds;
                    newBounds.X = iXPosCols2To5;
                    newBounds.Y = iYpos;
                    newBounds.Width = iColumn1Width;
                    newBounds.Height = iTextBoxHeight;
                    rsc._lblAutostart.Bounds = newBounds;

                    newBounds = rsc._checkBoxAutostart.Bounds;
                    newBounds.X = iXPosCol5;
                    newBounds.Y = iYpos;
                    newBounds.Width = iCheckBoxWidth;
                    newBounds.Height = iCheckBoxWidth;
                    rsc._checkBoxAutostart.Bounds = newBounds;
                }

                // The visualization row steps up by the row height minus the gap, then moves up
                // one more gap. The total rise is still one row step.
                if (rsc._lblGenerateVisuPOU.Visible && rsc._checkBoxGenerateVisuPOU.Visible)
                {
                    // GenerateVisuPOU
                    iYpos -= iRowIncrementationValue - iSpaceBetweenRows;
                    newBounds = rsc._lblGenerateVisuPOU.Bounds;
                    newBounds.X = iXPosCols2To5;
                    newBounds.Y = iYpos;
                    newBounds.Width = iColumn1Width;
                    newBounds.Height = iTextBoxHeight;
                    rsc._lblGenerateVisuPOU.Bounds = newBounds;

                    newBounds = rsc._checkBoxGenerateVisuPOU.Bounds;
                    newBounds.X = iXPosCol5;
                    newBounds.Y = iYpos;
                    newBounds.Width = iCheckBoxWidth;
                    newBounds.Height = iCheckBoxWidth;
                    rsc._checkBoxGenerateVisuPOU.Bounds = newBounds;
                    iYpos -= iSpaceBetweenRows;
                }

                // This row is placed highest of the bottom rows when it is visible, and so it
                // limits the comment box.
                if (rsc._labelResolution.Visible && rsc._comboBoxResolution.Visible)
                {
                    // Record rate
                    iYpos -= iRowIncrementationValue;
                    newBounds = rsc._labelResolution.Bounds;
                    newBounds.X = iXPosCols2To5;
                    newBounds.Y = iYpos + Math.Max(0, iComboBoxHeight - iTextBoxHeight);
                    newBounds.Width = iColumn1Width;
                    newBounds.Height = iTextBoxHeight;
                    rsc._labelResolution.Bounds = newBounds;

                    newBounds = rsc._comboBoxResolution.Bounds;
                    newBounds.X = iXPosCol5;
                    newBounds.Y = iYpos;
                    newBounds.Width = iColumns3And4Width;
                    newBounds.Height = iComboBoxHeight;
                    rsc._comboBoxResolution.Bounds = newBounds;
                }

                // Comment
                newBounds = rsc._tbComment.Bounds;
                newBounds.X = iXPosCol5;
                newBounds.Y = iCommentPosY;
                newBounds.Width = iPanelTriggerVariableWidth;
                // The box fills the space down to one gap above the highest bottom row. With a
                // height of 400, a caption of 23 and all three rows shown, the resolution row sits
                // at 278, so the height is 278 - 203 - 5 = 70.
                newBounds.Height = (iYpos - iCommentPosY) - iSpaceBetweenRows;
                rsc._tbComment.Bounds = newBounds;

                // Returning false tells the parent container that it does not need to lay itself
                // out again.
                return false;
            }
        }
	}
}
