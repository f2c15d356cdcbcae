/*
 * A WinForms property page that shows and edits one trace variable's settings: the variable
 * expression, signal, attached y-axis, description, graph color, line type, width and style, point
 * type, the min and max warning areas, and a visibility expression. A controller pushes values in
 * through the public Show, SetEnabled, SetVisible and ShowError methods. User edits flow back out
 * through the listener attached via Controller. Each Show method raises _bFromController around
 * its assignment, so the change events that assignment triggers are not reported back as user
 * edits. Combo selections map to enum values by list position. A nested layout engine replaces
 * most designer positions with rows placed at scaled pixel offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel;
using PELTELOR.ElreVia.IECTextEditor;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    /// <summary>
    /// Properties page for Variable settings
    /// </summary>
    public class VariableSettingsControl : UserControl, IVariableSettingsControlModelListener
    {
        #region constructor

        /// <summary>
        /// Builds the designer-defined child controls. The two single-line expression editors are
        /// not created here, so InitializeVariableSelection must run before ShowVariable or
        /// ShowVisibilityVariable, which assign to those editors directly.
        /// </summary>
        public VariableSettingsControl()
        {
            InitializeComponent();
        }

        #endregion

        #region public field & properties

        /// <summary>
        /// Receives user edits. It stays null until the Controller setter runs, and the change
        /// handlers test it, so edits made before a controller is attached are dropped.
        /// </summary>
        private IVariableSettingsControlViewListener _variableSettingsControlViewListener;

        /// <summary>
        /// Write-only hook for the controller. Assigning again replaces the previous listener, and
        /// assigning null silences every handler that checks for a listener.
        /// </summary>
        internal IVariableSettingsControlViewListener Controller
        {
            set { _variableSettingsControlViewListener = value; }
        }

        /// <summary>
        /// Help page url for Variable settings page
        /// </summary>
        public const string HelpURL = "core_Visualization.chm::/visu_trace_configuration_variable_settings.htm"; 
        #endregion

        #region private field & properties & private method

        /// <summary>
        /// True only while a Show method is writing into a control. Each change handler checks it
        /// before forwarding, so programmatic updates never come back to the controller as edits.
        /// Every Show method clears it in a finally block, so an exception thrown by a control
        /// setter still leaves it false.
        /// </summary>
        private bool _bFromController = false;
        /// <summary>
        /// Expression editor hosted in _panelTraceVariable. It is null until
        /// InitializeVariableSelection creates it, and the layout engine positions it only once it
        /// exists.
        /// </summary>
        private ISingleLineIECTextEditor3 _editorTraceVariable = null;
        /// <summary>
        /// Expression editor hosted in _panelVisibilityVariable, created and positioned under the
        /// same rules as _editorTraceVariable.
        /// </summary>
        private ISingleLineIECTextEditor3 _editorVisibilityVariable = null;

        #endregion 

        #region Clean up any resources being used.

        /// <summary>
        /// Disposes the designer container, which holds the error provider and tooltip because both
        /// were constructed with it. The base call then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Passed to the ErrorProvider and ToolTip constructors, so Dispose releases both through
        /// this one container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel _panelTraceVariable;
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbLineType;
        private System.Windows.Forms.Button _btLauchInputAssistant;
        private System.Windows.Forms.GroupBox _groupBoxVariableSettings;
        private System.Windows.Forms.Label _labelGraphColor;
        private System.Windows.Forms.Label _labelGraphType;
        private System.Windows.Forms.CheckBox _checkBoxActivateMinWarningArea;
        private System.Windows.Forms.Label _labelMinWarningColor;
        private System.Windows.Forms.TextBox _textBoxCriticalLowerLimit;
        private System.Windows.Forms.Label _labelCriticalLowerLimit;
        private System.Windows.Forms.Label _labelMaxWarningColor;
        private System.Windows.Forms.TextBox _textBoxCriticalUpperLimit;
        private System.Windows.Forms.Label _labelCriticalUpperLimit;
        private System.Windows.Forms.CheckBox _checkBoxActivateMaxWarningArea;
        /// <summary>
        /// Shows validation messages next to fields; ShowError chooses which control the message
        /// attaches to.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _errorProvider;
        /// <summary>
        /// Signal selector whose item index is cast directly to and from ESignal, so the order of
        /// its two designer items must follow the enum's numeric values.
        /// </summary>
        private System.Windows.Forms.ComboBox _cbSignal;
        private System.Windows.Forms.ToolTip m_tt;
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbPointType;
        private System.Windows.Forms.Label _labelPointType;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _MaxWarningColorSelectionControl;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _MinWarningColorSelectionControl;
        private System.Windows.Forms.Panel _panelVisibilityVariable;
        private System.Windows.Forms.Label _labelVisibility;
        private System.Windows.Forms.Button _btLauchInputAssistantVisibility;
        private System.Windows.Forms.GroupBox _gbDynamicAppearance;
        private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _textBoxDescription;
        private System.Windows.Forms.Label _labelDescription;
        private System.Windows.Forms.CheckBox _checkBoxDisplayVariableName;
        private System.Windows.Forms.Label _labelAttachedYAxis;
        /// <summary>
        /// Item 0 stands for "no attached axis". ShowAttacedYAxis selects it for null or unknown
        /// descriptions, and the selection handler reports null for it.
        /// </summary>
        private System.Windows.Forms.ComboBox _cmbAttachedYAxis;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _GraphColorSelectionControl;
        private System.Windows.Forms.Label _labelLineStyle;
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbLineStyle;
        private System.Windows.Forms.Label _labelLineWidth;
        /// <summary>
        /// Holds one item per width, where the item index equals the width minus one.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbLineWidth;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableSettingsControl));
            this._panelTraceVariable = new System.Windows.Forms.Panel();
            this._cmbLineType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelGraphType = new System.Windows.Forms.Label();
            this._labelGraphColor = new System.Windows.Forms.Label();
            this._btLauchInputAssistant = new System.Windows.Forms.Button();
            this._groupBoxVariableSettings = new System.Windows.Forms.GroupBox();
            this._cmbAttachedYAxis = new System.Windows.Forms.ComboBox();
            this._labelAttachedYAxis = new System.Windows.Forms.Label();
            this._textBoxDescription = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._labelDescription = new System.Windows.Forms.Label();
            this._checkBoxDisplayVariableName = new System.Windows.Forms.CheckBox();
            this._gbDynamicAppearance = new System.Windows.Forms.GroupBox();
            this._labelVisibility = new System.Windows.Forms.Label();
            this._panelVisibilityVariable = new System.Windows.Forms.Panel();
            this._btLauchInputAssistantVisibility = new System.Windows.Forms.Button();
            this._cmbPointType = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelPointType = new System.Windows.Forms.Label();
            this._cbSignal = new System.Windows.Forms.ComboBox();
            this._labelMaxWarningColor = new System.Windows.Forms.Label();
            this._textBoxCriticalUpperLimit = new System.Windows.Forms.TextBox();
            this._checkBoxActivateMaxWarningArea = new System.Windows.Forms.CheckBox();
            this._labelCriticalUpperLimit = new System.Windows.Forms.Label();
            this._labelMinWarningColor = new System.Windows.Forms.Label();
            this._textBoxCriticalLowerLimit = new System.Windows.Forms.TextBox();
            this._checkBoxActivateMinWarningArea = new System.Windows.Forms.CheckBox();
            this._labelCriticalLowerLimit = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this._MaxWarningColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._MinWarningColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._GraphColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
            this._cmbLineWidth = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelLineWidth = new System.Windows.Forms.Label();
            this._cmbLineStyle = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelLineStyle = new System.Windows.Forms.Label();
            this._groupBoxVariableSettings.SuspendLayout();
            this._gbDynamicAppearance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelTraceVariable
            // 
            resources.ApplyResources(this._panelTraceVariable, "_panelTraceVariable");
            this._panelTraceVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelTraceVariable.Name = "_panelTraceVariable";
            // 
            // _cmbLineType
            // 
            this._cmbLineType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbLineType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbLineType, "_cmbLineType");
            this._cmbLineType.Name = "_cmbLineType";
            this.m_tt.SetToolTip(this._cmbLineType, resources.GetString("_cmbLineType.ToolTip"));
            this._cmbLineType.SelectedIndexChanged += new System.EventHandler(this._cbLineType_SelectedIndexChanged);
            // 
            // _labelGraphType
            // 
            resources.ApplyResources(this._labelGraphType, "_labelGraphType");
            this._labelGraphType.Name = "_labelGraphType";
            // 
            // _labelGraphColor
            // 
            resources.ApplyResources(this._labelGraphColor, "_labelGraphColor");
            this._labelGraphColor.Name = "_labelGraphColor";
            // 
            // _btLauchInputAssistant
            // 
            resources.ApplyResources(this._btLauchInputAssistant, "_btLauchInputAssistant");
            this._btLauchInputAssistant.Name = "_btLauchInputAssistant";
            this._btLauchInputAssistant.Click += new System.EventHandler(this._btLauchInputAssistant_Click);
            // 
            // _groupBoxVariableSettings
            // 
            this._groupBoxVariableSettings.Controls.Add(this._labelLineStyle);
            this._groupBoxVariableSettings.Controls.Add(this._cmbLineStyle);
            this._groupBoxVariableSettings.Controls.Add(this._labelLineWidth);
            this._groupBoxVariableSettings.Controls.Add(this._cmbLineWidth);
            this._groupBoxVariableSettings.Controls.Add(this._cmbAttachedYAxis);
            this._groupBoxVariableSettings.Controls.Add(this._labelAttachedYAxis);
            this._groupBoxVariableSettings.Controls.Add(this._textBoxDescription);
            this._groupBoxVariableSettings.Controls.Add(this._labelDescription);
            this._groupBoxVariableSettings.Controls.Add(this._checkBoxDisplayVariableName);
            this._groupBoxVariableSettings.Controls.Add(this._gbDynamicAppearance);
            this._groupBoxVariableSettings.Controls.Add(this._MaxWarningColorSelectionControl);
            this._groupBoxVariableSettings.Controls.Add(this._MinWarningColorSelectionControl);
            this._groupBoxVariableSettings.Controls.Add(this._GraphColorSelectionControl);
            this._groupBoxVariableSettings.Controls.Add(this._cmbPointType);
            this._groupBoxVariableSettings.Controls.Add(this._labelPointType);
            this._groupBoxVariableSettings.Controls.Add(this._panelTraceVariable);
            this._groupBoxVariableSettings.Controls.Add(this._cbSignal);
            this._groupBoxVariableSettings.Controls.Add(this._cmbLineType);
            this._groupBoxVariableSettings.Controls.Add(this._labelGraphType);
            this._groupBoxVariableSettings.Controls.Add(this._labelMaxWarningColor);
            this._groupBoxVariableSettings.Controls.Add(this._labelGraphColor);
            this._groupBoxVariableSettings.Controls.Add(this._textBoxCriticalUpperLimit);
            this._groupBoxVariableSettings.Controls.Add(this._btLauchInputAssistant);
            this._groupBoxVariableSettings.Controls.Add(this._checkBoxActivateMaxWarningArea);
            this._groupBoxVariableSettings.Controls.Add(this._labelCriticalUpperLimit);
            this._groupBoxVariableSettings.Controls.Add(this._labelMinWarningColor);
            this._groupBoxVariableSettings.Controls.Add(this._textBoxCriticalLowerLimit);
            this._groupBoxVariableSettings.Controls.Add(this._checkBoxActivateMinWarningArea);
            this._groupBoxVariableSettings.Controls.Add(this._labelCriticalLowerLimit);
            resources.ApplyResources(this._groupBoxVariableSettings, "_groupBoxVariableSettings");
            this._groupBoxVariableSettings.Name = "_groupBoxVariableSettings";
            this._groupBoxVariableSettings.TabStop = false;
            // 
            // _cmbAttachedYAxis
            // 
            this._cmbAttachedYAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbAttachedYAxis.FormattingEnabled = true;
            resources.ApplyResources(this._cmbAttachedYAxis, "_cmbAttachedYAxis");
            this._cmbAttachedYAxis.Name = "_cmbAttachedYAxis";
            this._cmbAttachedYAxis.SelectedIndexChanged += new System.EventHandler(this._cmbAttachedYAxis_SelectedIndexChanged);
            // 
            // _labelAttachedYAxis
            // 
            resources.ApplyResources(this._labelAttachedYAxis, "_labelAttachedYAxis");
            this._labelAttachedYAxis.Name = "_labelAttachedYAxis";
            // 
            // _textBoxDescription
            // 
            resources.ApplyResources(this._textBoxDescription, "_textBoxDescription");
            this._textBoxDescription.CueText = Strings.TraceVariableDescriptionHint_Text;
            this._textBoxDescription.Name = "_textBoxDescription";
            this._textBoxDescription.ShowEvenIfFocused = true;
            this._textBoxDescription.TextChanged += new System.EventHandler(this._textBoxDescription_TextChanged);
            this._textBoxDescription.LostFocus += new System.EventHandler(this._textBoxDescription_LostFocus);
            // 
            // _labelDescription
            // 
            resources.ApplyResources(this._labelDescription, "_labelDescription");
            this._labelDescription.Name = "_labelDescription";
            // 
            // _checkBoxDisplayVariableName
            // 
            resources.ApplyResources(this._checkBoxDisplayVariableName, "_checkBoxDisplayVariableName");
            this._checkBoxDisplayVariableName.Name = "_checkBoxDisplayVariableName";
            this._checkBoxDisplayVariableName.CheckedChanged += new System.EventHandler(this._checkBoxDisplayVariableName_CheckedChanged);
            // 
            // _gbDynamicAppearance
            // 
            resources.ApplyResources(this._gbDynamicAppearance, "_gbDynamicAppearance");
            this._gbDynamicAppearance.Controls.Add(this._labelVisibility);
            this._gbDynamicAppearance.Controls.Add(this._panelVisibilityVariable);
            this._gbDynamicAppearance.Controls.Add(this._btLauchInputAssistantVisibility);
            this._gbDynamicAppearance.Name = "_gbDynamicAppearance";
            this._gbDynamicAppearance.TabStop = false;
            // 
            // _labelVisibility
            // 
            resources.ApplyResources(this._labelVisibility, "_labelVisibility");
            this._labelVisibility.Name = "_labelVisibility";
            // 
            // _panelVisibilityVariable
            // 
            resources.ApplyResources(this._panelVisibilityVariable, "_panelVisibilityVariable");
            this._panelVisibilityVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._panelVisibilityVariable.Name = "_panelVisibilityVariable";
            // 
            // _btLauchInputAssistantVisibility
            // 
            resources.ApplyResources(this._btLauchInputAssistantVisibility, "_btLauchInputAssistantVisibility");
            this._btLauchInputAssistantVisibility.Name = "_btLauchInputAssistantVisibility";
            this._btLauchInputAssistantVisibility.Click += new System.EventHandler(this._btLauchInputAssistantVisibility_Click);
            // 
            // _cmbPointType
            // 
            this._cmbPointType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbPointType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbPointType.Items.AddRange(new object[] {
            resources.GetString("_cmbPointType.Items"),
            resources.GetString("_cmbPointType.Items1"),
            resources.GetString("_cmbPointType.Items2")});
            resources.ApplyResources(this._cmbPointType, "_cmbPointType");
            this._cmbPointType.Name = "_cmbPointType";
            this.m_tt.SetToolTip(this._cmbPointType, resources.GetString("_cmbPointType.ToolTip"));
            this._cmbPointType.SelectedIndexChanged += new System.EventHandler(this._cbPointType_SelectedIndexChanged);
            // 
            // _labelPointType
            // 
            resources.ApplyResources(this._labelPointType, "_labelPointType");
            this._labelPointType.Name = "_labelPointType";
            // 
            // _cbSignal
            // 
            this._cbSignal.BackColor = System.Drawing.SystemColors.Control;
            this._cbSignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbSignal, "_cbSignal");
            this._cbSignal.FormattingEnabled = true;
            this._cbSignal.Items.AddRange(new object[] {
            resources.GetString("_cbSignal.Items"),
            resources.GetString("_cbSignal.Items1")});
            this._cbSignal.Name = "_cbSignal";
            this._cbSignal.SelectedIndexChanged += new System.EventHandler(this._cbSignal_SelectedIndexChanged);
            // 
            // _labelMaxWarningColor
            // 
            resources.ApplyResources(this._labelMaxWarningColor, "_labelMaxWarningColor");
            this._labelMaxWarningColor.Name = "_labelMaxWarningColor";
            // 
            // _textBoxCriticalUpperLimit
            // 
            resources.ApplyResources(this._textBoxCriticalUpperLimit, "_textBoxCriticalUpperLimit");
            this._textBoxCriticalUpperLimit.Name = "_textBoxCriticalUpperLimit";
            this._textBoxCriticalUpperLimit.TextChanged += new System.EventHandler(this._textBoxCriticalUpperLimit_TextChanged);
            // 
            // _checkBoxActivateMaxWarningArea
            // 
            resources.ApplyResources(this._checkBoxActivateMaxWarningArea, "_checkBoxActivateMaxWarningArea");
            this._checkBoxActivateMaxWarningArea.Name = "_checkBoxActivateMaxWarningArea";
            this._checkBoxActivateMaxWarningArea.CheckedChanged += new System.EventHandler(this._checkBoxActivateMaxWarningArea_CheckedChanged);
            // 
            // _labelCriticalUpperLimit
            // 
            resources.ApplyResources(this._labelCriticalUpperLimit, "_labelCriticalUpperLimit");
            this._labelCriticalUpperLimit.Name = "_labelCriticalUpperLimit";
            // 
            // _labelMinWarningColor
            // 
            resources.ApplyResources(this._labelMinWarningColor, "_labelMinWarningColor");
            this._labelMinWarningColor.Name = "_labelMinWarningColor";
            // 
            // _textBoxCriticalLowerLimit
            // 
            resources.ApplyResources(this._textBoxCriticalLowerLimit, "_textBoxCriticalLowerLimit");
            this._textBoxCriticalLowerLimit.Name = "_textBoxCriticalLowerLimit";
            this._textBoxCriticalLowerLimit.TextChanged += new System.EventHandler(this._textBoxCriticalLowerLimit_TextChanged);
            // 
            // _checkBoxActivateMinWarningArea
            // 
            resources.ApplyResources(this._checkBoxActivateMinWarningArea, "_checkBoxActivateMinWarningArea");
            this._checkBoxActivateMinWarningArea.Name = "_checkBoxActivateMinWarningArea";
            this._checkBoxActivateMinWarningArea.CheckedChanged += new System.EventHandler(this._checkBoxActivateMinWarningArea_CheckedChanged);
            // 
            // _labelCriticalLowerLimit
            // 
            resources.ApplyResources(this._labelCriticalLowerLimit, "_labelCriticalLowerLimit");
            this._labelCriticalLowerLimit.Name = "_labelCriticalLowerLimit";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _MaxWarningColorSelectionControl
            // 
            resources.ApplyResources(this._MaxWarningColorSelectionControl, "_MaxWarningColorSelectionControl");
            this._MaxWarningColorSelectionControl.Name = "_MaxWarningColorSelectionControl";
            this._MaxWarningColorSelectionControl.OwningWindow = this;
            this._MaxWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMaxWarningColor_SelectedColorChanged);
            // 
            // _MinWarningColorSelectionControl
            // 
            resources.ApplyResources(this._MinWarningColorSelectionControl, "_MinWarningColorSelectionControl");
            this._MinWarningColorSelectionControl.Name = "_MinWarningColorSelectionControl";
            this._MinWarningColorSelectionControl.OwningWindow = this;
            this._MinWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMinWarningColor_SelectedColorChanged);
            // 
            // _GraphColorSelectionControl
            // 
            resources.ApplyResources(this._GraphColorSelectionControl, "_GraphColorSelectionControl");
            this._GraphColorSelectionControl.Name = "_GraphColorSelectionControl";
            this._GraphColorSelectionControl.OwningWindow = this;
            this._GraphColorSelectionControl.SelectedColorChanged += new System.EventHandler(this.GraphColorPicker_SelectedColorChanged);
            // 
            // _cmbLineWidth
            // 
            this._cmbLineWidth.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbLineWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbLineWidth.SelectedIndexChanged += new System.EventHandler(this._cbLineWidth_SelectedIndexChanged);
            resources.ApplyResources(this._cmbLineWidth, "_cmbLineWidth");
            this._cmbLineWidth.Name = "_cmbLineWidth";
            this.m_tt.SetToolTip(this._cmbLineWidth, resources.GetString("_cmbLineWidth.ToolTip"));
            // 
            // _labelLineWidth
            // 
            resources.ApplyResources(this._labelLineWidth, "_labelLineWidth");
            this._labelLineWidth.Name = "_labelLineWidth";
            // 
            // _cmbLineStyle
            // 
            this._cmbLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbLineStyle, "_cmbLineStyle");
            this._cmbLineStyle.Name = "_cmbLineStyle";
            this._cmbLineStyle.SelectedIndexChanged += new System.EventHandler(this._cbLineStyle_SelectedIndexChanged);
            this.m_tt.SetToolTip(this._cmbLineStyle, resources.GetString("_cmbLineStyle.ToolTip"));
            // 
            // _labelLineStyle
            // 
            resources.ApplyResources(this._labelLineStyle, "_labelLineStyle");
            this._labelLineStyle.Name = "_labelLineStyle";
            // 
            // VariableSettingsControl
            // 
            this.Controls.Add(this._groupBoxVariableSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "VariableSettingsControl";
            this._groupBoxVariableSettings.ResumeLayout(false);
            this._groupBoxVariableSettings.PerformLayout();
            this._gbDynamicAppearance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion

        #region IVariableSettingsControlModelListener

        #region methods

        /// <summary>
        /// Enables or disables one row, keeping each label in step with its input so a disabled row
        /// also greys its caption. DisplayVariableName has no separate label, and positions without
        /// a case here are ignored.
        /// </summary>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            switch (editorPosition)
            {
                case EditorPosition.MinWarningArea:
                    _labelCriticalLowerLimit.Enabled = bEnable;
                    _textBoxCriticalLowerLimit.Enabled = bEnable;
                    break;
                case EditorPosition.MinColor:
                    _labelMinWarningColor.Enabled = bEnable;
                    _MinWarningColorSelectionControl.Enabled = bEnable;
                    break;
                case EditorPosition.MaxWarningArea:
                    _labelCriticalUpperLimit.Enabled = bEnable;
                    _textBoxCriticalUpperLimit.Enabled = bEnable;
                    break;
                case EditorPosition.MaxColor:
                    _labelMaxWarningColor.Enabled = bEnable;
                    _MaxWarningColorSelectionControl.Enabled = bEnable;
                    break;
                case EditorPosition.DisplayVariableName:
                    _checkBoxDisplayVariableName.Enabled = bEnable;
                    break;
                case EditorPosition.LineStyle:
                    _labelLineStyle.Enabled= bEnable;
                    _cmbLineStyle.Enabled = bEnable;
                    break;
                case EditorPosition.LineWidth:
                    _labelLineWidth.Enabled = bEnable;
                    _cmbLineWidth.Enabled = bEnable;
                    break;
            }
        }

        /// <summary>
        /// Handles three positions only. For VisibilityVariable the whole dynamic appearance group
        /// box is hidden, which takes its label, editor panel and assistant button with it. Hidden
        /// controls still receive bounds from the layout engine.
        /// </summary>
        public void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            switch (editorPosition)
            {
                case EditorPosition.VisibilityVariable:
                    _gbDynamicAppearance.Visible = bVisible;
                    break;
                case EditorPosition.DisplayVariableName:
                    _checkBoxDisplayVariableName.Visible = bVisible;
                    break;
                case EditorPosition.Description:
                    _textBoxDescription.Visible = bVisible;
                    break;
            }
        }

        /// <summary>
        /// Attaches the message to the control for the given position, with the icon at its middle
        /// left. For the two expression editors the message goes on the hosting panel, not on the
        /// editor. ErrorProvider removes the icon for an empty message, so the controller clears an
        /// error through this same call; unhandled positions leave existing errors as they are.
        /// </summary>
        public void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            switch (editorPosition)
            {
                case EditorPosition.Variable:
                    _errorProvider.SetError(_panelTraceVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelTraceVariable, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.VisibilityVariable:
                    _errorProvider.SetError(_panelVisibilityVariable, stErrorMsg);
                    _errorProvider.SetIconAlignment(_panelVisibilityVariable, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.MinWarningArea:
                    _errorProvider.SetError(_textBoxCriticalLowerLimit, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxCriticalLowerLimit, ErrorIconAlignment.MiddleLeft);  
                    break;
                case EditorPosition.MaxWarningArea:
                    _errorProvider.SetError(_textBoxCriticalUpperLimit, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxCriticalUpperLimit, ErrorIconAlignment.MiddleLeft);
                    break;
                case EditorPosition.Description:
                    _errorProvider.SetError(_textBoxDescription, stErrorMsg);
                    _errorProvider.SetIconAlignment(_textBoxDescription, ErrorIconAlignment.MiddleLeft);
                    break;

            }
        }

        /// <summary>
        /// Creates each expression editor at most once, inside its panel, passing the matching
        /// text-changed handler, and hooks OnKeyDown for the F2 shortcut. A second call finds both
        /// fields already set and does nothing, so categories and callbacks passed later are not
        /// applied.
        /// </summary>
        public void InitializeVariableSelection(PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
                                                                                PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback)
        {
            if (_editorTraceVariable == null)
            {
                _editorTraceVariable = Utils.CreateIECEditor(_panelTraceVariable, new EventHandler(TraceVariable_TextChanged), true, inputAssistantCategories, callback);
                _editorTraceVariable.KeyDown += new KeyEventHandler(OnKeyDown);
            }
            if (_editorVisibilityVariable == null)
            {
                _editorVisibilityVariable = Utils.CreateIECEditor(_panelVisibilityVariable, new EventHandler(VisibilityVariable_TextChanged), true, inputAssistantCategories, callback);
                _editorVisibilityVariable.KeyDown += new KeyEventHandler(OnKeyDown);
            }
        }

        /// <summary>
        /// Writes the expression with the flag raised, so TraceVariable_TextChanged does not hand
        /// the controller its own value back. The editor must already exist.
        /// </summary>
        public void ShowVariable(string stVariable)
        {
            _bFromController = true;
            try
            {
                _editorTraceVariable.Text = stVariable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same as ShowVariable for the visibility editor; VisibilityVariable_TextChanged stays
        /// silent during the write.
        /// </summary>
        public void ShowVisibilityVariable(string stVariable)
        {
            _bFromController = true;
            try
            {
                _editorVisibilityVariable.Text = stVariable;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the item whose index equals the enum's numeric value; for example, an ESignal
        /// with value 1 selects the second entry. _cbSignal_SelectedIndexChanged reverses the cast,
        /// so both directions depend on the designer items staying in enum order.
        /// </summary>
        public void ShowSignal(ESignal eSignal)
        {
            _bFromController = true;
            try
            {
                _cbSignal.SelectedIndex = (byte)eSignal;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Hands the color to the picker. The flag keeps GraphColorPicker_SelectedColorChanged from
        /// forwarding if the picker raises SelectedColorChanged during this call.
        /// </summary>
        public void ShowGraphColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                _GraphColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Rebuilds the line type list from scratch. An entry is added only when both a localized
        /// name and an icon exist, and its tag is the enum value. Selection elsewhere uses
        /// positions rather than tags: ShowLineType and _cbLineType_SelectedIndexChanged cast
        /// between enum and index, so the collection is expected in enum order starting at value 0.
        /// The flag covers any selection events raised while the list is cleared and refilled.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "suppression needed for Version V2.5 of FxCop")]
        public void ShowLineTypes(ICollection<ELineType> lineTypes)
        {
            _bFromController = true;
            try
            {
                _cmbLineType.Items.Clear();
                foreach (ELineType lineType in lineTypes)
                {
                    String stValue = Utils.GetLocalizedName(lineType);
                    if (!String.IsNullOrEmpty(stValue))
                    {
                        System.Drawing.Icon icon = Utils.GetIcon(lineType);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stValue, icon, lineType);
                            _cmbLineType.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// The index is the enum's byte value, so a line type with value 2 selects the third item
        /// of the list built by ShowLineTypes.
        /// </summary>
        public void ShowLineType(ELineType eLineType)
        {
            _bFromController = true;
            try
            {
                _cmbLineType.SelectedIndex = (byte)eLineType;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Rebuilds the width list. Each entry's text is the width's decimal digits, which are
        /// never empty, so only a missing icon drops an entry. Widths are expected to run 1, 2, 3
        /// and so on in order, because ShowLineWidth and _cbLineWidth_SelectedIndexChanged both use
        /// index = width − 1.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "suppression needed for Version V2.5 of FxCop")]
        public void ShowLineWidths(ICollection<byte> lineWidths)
        {
            try
            {
                _bFromController = true;
                _cmbLineWidth.Items.Clear();
                foreach (byte l in lineWidths)
                {
                    String stValue = l.ToString();
                    if (!String.IsNullOrEmpty(stValue))
                    {
                        System.Drawing.Icon icon = Utils.GetIcon(l);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stValue, icon, l);
                            _cmbLineWidth.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Converts a width to an index by subtracting one: width 1 selects index 0 and width 4
        /// selects index 3. A width of 0 gives −1, which clears a ComboBox selection.
        /// </summary>
        public void ShowLineWidth(byte byLineWidth)
        {
            _bFromController = true;
            try
            {
                _cmbLineWidth.SelectedIndex = byLineWidth - 1;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same scheme as ShowLineTypes for pen styles. An entry needs a localized name and an
        /// icon, and the list position must match the EPenStyle value for ShowLineStyle and the
        /// selection handler to agree.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "suppression needed for Version V2.5 of FxCop")]
        public void ShowLineStyles(ICollection<EPenStyle> lineStyles)
        {
            _bFromController = true;
            try
            {
                _cmbLineStyle.Items.Clear();
                foreach (EPenStyle penStyle in lineStyles)
                {
                    String stValue = Utils.GetLocalizedName(penStyle);
                    if (!String.IsNullOrEmpty(stValue))
                    {
                        System.Drawing.Icon icon = Utils.GetIcon(penStyle);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stValue, icon, penStyle);
                            _cmbLineStyle.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Uses an int cast where the other selectors use byte, and the handler goes back through
        /// short. A style with value 3 selects index 3 and is reported as value 3.
        /// </summary>
        public void ShowLineStyle(EPenStyle ePenStyle)
        {
            _bFromController = true;
            try
            {
                _cmbLineStyle.SelectedIndex = (int)ePenStyle;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Same scheme as ShowLineTypes for point types; ShowPointType and
        /// _cbPointType_SelectedIndexChanged rely on list position equal to the EPointType value.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "suppression needed for Version V2.5 of FxCop")]
        public void ShowPointTypes(ICollection<EPointType> pointTypes)
        {
            _bFromController = true;
            try
            {
                _cmbPointType.Items.Clear();
                foreach (EPointType pointType in pointTypes)
                {
                    String stValue = Utils.GetLocalizedName(pointType);
                    if (!String.IsNullOrEmpty(stValue))
                    {
                        System.Drawing.Icon icon = Utils.GetIcon(pointType);
                        if (icon != null)
                        {
                            IconComboBoxItem item = new IconComboBoxItem(stValue, icon, pointType);
                            _cmbPointType.Items.Add(item);
                        }
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// The index is the enum's byte value, matching the cast in
        /// _cbPointType_SelectedIndexChanged.
        /// </summary>
        public void ShowPointType(EPointType ePointType)
        {
            _bFromController = true;
            try
            {
                _cmbPointType.SelectedIndex = (byte)ePointType;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Sets the check state without triggering ActivateMinWarningOptionChanged. The limit and
        /// color rows are not enabled or disabled here; the controller does that through
        /// SetEnabled.
        /// </summary>
        public void ShowActivateMinWarningOption(bool bActiveWarning)
        {
            _bFromController = true;
            try
            {
                _checkBoxActivateMinWarningArea.Checked = bActiveWarning;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Shows the limit text as given. Without the flag, _textBoxCriticalLowerLimit_TextChanged
        /// would forward it, trimmed, as a user edit.
        /// </summary>
        public void ShowLowerLimit(string stLimit)
        {
            _bFromController = true;
            try
            {
                _textBoxCriticalLowerLimit.Text = stLimit;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Selects the min warning color under the flag, so
        /// _colorPickerMinWarningColor_SelectedColorChanged does not echo it.
        /// </summary>
        public void ShowMinWarningColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                _MinWarningColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Counterpart of ShowActivateMinWarningOption for the upper warning area.
        /// </summary>
        public void ShowActivateMaxWarningOption(bool bActiveWarning)
        {
            _bFromController = true;
            try
            {
                _checkBoxActivateMaxWarningArea.Checked = bActiveWarning;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Counterpart of ShowLowerLimit for the upper limit text box.
        /// </summary>
        public void ShowUpperLimit(string stLimit)
        {
            _bFromController = true;
            try
            {
                _textBoxCriticalUpperLimit.Text = stLimit;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Counterpart of ShowMinWarningColor for the max warning color picker.
        /// </summary>
        public void ShowMaxWarningColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;
            try
            {
                this._MaxWarningColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Hands the same collection to all three pickers, so the graph, min and max warning colors
        /// choose from one palette. This runs under the flag in case refilling changes a picker's
        /// selection.
        /// </summary>
        public void ShowStyleColors(ICollection<PELTELOR.ElreVia.VisualStyles.IVisualizationStyleEntry> styleColors)
        {
            _bFromController = true;
            try
            {
                this._GraphColorSelectionControl.SetStyleColors(styleColors);
                this._MinWarningColorSelectionControl.SetStyleColors(styleColors);
                this._MaxWarningColorSelectionControl.SetStyleColors(styleColors);
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Sets the check box without calling DisplayVariableNameChanged.
        /// </summary>
        public void ShowDisplayVariableName(bool bDisplayVariableName)
        {
            _bFromController = true;
            try
            {
                _checkBoxDisplayVariableName.Checked = bDisplayVariableName;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Suppresses the TextChanged echo; setting Text does not move focus, so the LostFocus
        /// handler is not involved.
        /// </summary>
        public void ShowDescription(String stDescription)
        {
            _bFromController = true;
            try
            {
                this._textBoxDescription.Text = stDescription;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Refills the axis list in the given order. ShowAttacedYAxis treats index 0 as "no axis"
        /// and searches from index 1, so the first description is expected to be that entry.
        /// </summary>
        public void ShowYAxesDescriptions(ICollection<String> descriptions)
        {
            _bFromController = true;
            try
            {
                _cmbAttachedYAxis.Items.Clear();
                foreach (String description in descriptions)
                {
                    _cmbAttachedYAxis.Items.Add(description);
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Null selects index 0. Otherwise the method searches from index 1 using string equality,
        /// which compares values and is case-sensitive. With items [none, "Left", "Right"], "Right"
        /// selects index 2 and "Top" falls back to 0. The list must already hold at least one item,
        /// because index 0 is always assigned.
        /// </summary>
        public void ShowAttacedYAxis(String stYAxisDescription)
        {
            _bFromController = true;
            try
            {
                if (stYAxisDescription == null)
                {
                    _cmbAttachedYAxis.SelectedIndex = 0;
                }
                else
                {
                    // Starting at 1 means entry 0 can only be chosen by the null or not-found
                    // paths, never by a matching description.
                    int i = 1;
                    bool bFound = false;
                    while (!bFound && i < _cmbAttachedYAxis.Items.Count)
                    {
                        bFound = _cmbAttachedYAxis.Items[i].Equals(stYAxisDescription);
                        if (!bFound)
                        {
                            ++i;
                        }
                    }
                    // An unknown description falls back to the "no axis" entry rather than leaving
                    // the old selection.
                    if (!bFound)
                    {
                        i = 0;
                    }
                    _cmbAttachedYAxis.SelectedIndex = i;
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        #endregion

        #region event handling


        /// <summary>
        /// Reports the trimmed expression, so " a.b " is sent as "a.b". Nothing is sent while a
        /// Show method is writing or while no listener is attached.
        /// </summary>
        private void TraceVariable_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.VariableChanged(_editorTraceVariable.Text.Trim());
            }
        }

        /// <summary>
        /// Same as TraceVariable_TextChanged for the visibility editor, forwarding through
        /// VisibilityVariableChanged.
        /// </summary>
        private void VisibilityVariable_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.VisibilityVariableChanged(_editorVisibilityVariable.Text.Trim());
            }
        }

        /// <summary>
        /// Forwards the new check state of the min warning box as a user edit.
        /// </summary>
        private void _checkBoxActivateMinWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.ActivateMinWarningOptionChanged(_checkBoxActivateMinWarningArea.Checked);
            }
        }

        /// <summary>
        /// Forwards the new check state of the max warning box as a user edit.
        /// </summary>
        private void _checkBoxActivateMaxWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.ActivateMaxWarningOptionChanged(_checkBoxActivateMaxWarningArea.Checked);
            }
        }

        /// <summary>
        /// Reads SelectedNamedColor from the picker when the event fires and forwards that object.
        /// </summary>
        private void GraphColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                INamedStyleColor selectedColor = _GraphColorSelectionControl.SelectedNamedColor;
                _variableSettingsControlViewListener.GraphColorChanged(selectedColor);
            }
        }
        /// <summary>
        /// Reverses ShowLineType: index, then byte, then enum, so index 1 is reported as the line
        /// type with value 1.
        /// </summary>
        private void _cbLineType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                ELineType selectedType = (ELineType)(byte)_cmbLineType.SelectedIndex;
                _variableSettingsControlViewListener.LineTypeChanged(selectedType);
            }
        }
        /// <summary>
        /// Index to short to EPenStyle, the inverse of the int cast in ShowLineStyle.
        /// </summary>
        private void _cbLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                EPenStyle selectedStyle = (EPenStyle)(short)_cmbLineStyle.SelectedIndex;
                _variableSettingsControlViewListener.LineStyleChanged(selectedStyle);
            }
        }
        /// <summary>
        /// Reverses ShowLineWidth: index 2 is reported as width 3. With no selection the index is
        /// −1, which yields 0.
        /// </summary>
        private void _cbLineWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                Byte selectedWidth = (Byte)(_cmbLineWidth.SelectedIndex + 1);
                _variableSettingsControlViewListener.LineWidthChanged(selectedWidth);
            }
        }

        /// <summary>
        /// Index to byte to EPointType, the inverse of ShowPointType.
        /// </summary>
        private void _cbPointType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                EPointType selectedType = (EPointType)(byte)_cmbPointType.SelectedIndex;
                _variableSettingsControlViewListener.PointTypeChanged(selectedType);
            }
        }

        /// <summary>
        /// Forwards the min warning picker's current named color.
        /// </summary>
        private void _colorPickerMinWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                INamedStyleColor selectedColor = _MinWarningColorSelectionControl.SelectedNamedColor;
                _variableSettingsControlViewListener.MinWarningColorChanged(selectedColor);
            }
        }

        /// <summary>
        /// Forwards the max warning picker's current named color.
        /// </summary>
        private void _colorPickerMaxWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                INamedStyleColor selectedColor = _MaxWarningColorSelectionControl.SelectedNamedColor;
                _variableSettingsControlViewListener.MaxWarningColorChanged(selectedColor);
            }
        }

        /// <summary>
        /// Sends the trimmed text on every change. No parsing happens here, so the listener
        /// receives text such as "12.5" or partial input exactly as typed, minus surrounding
        /// spaces.
        /// </summary>
        private void _textBoxCriticalLowerLimit_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.LowerLimitChanged(_textBoxCriticalLowerLimit.Text.Trim());
            }
        }

        /// <summary>
        /// Same as the lower limit handler, for the upper limit text box.
        /// </summary>
        private void _textBoxCriticalUpperLimit_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.UpperLimitChanged(_textBoxCriticalUpperLimit.Text.Trim());
            }
        }

        /// <summary>
        /// Index to byte to ESignal, the inverse of the cast in ShowSignal.
        /// </summary>
        private void _cbSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                ESignal signal = (ESignal)(byte)_cbSignal.SelectedIndex;
                _variableSettingsControlViewListener.SignalChanged(signal);
            }
        }

        /// <summary>
        /// Asks the listener to open the input assistant for the trace variable, passing this
        /// control. The listener is called directly, so a controller must be attached before the
        /// button is used.
        /// </summary>
        private void _btLauchInputAssistant_Click(object sender, EventArgs e)
        {
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
        }

        /// <summary>
        /// Same request for the visibility expression. It also needs an attached controller.
        /// </summary>
        private void _btLauchInputAssistantVisibility_Click(object sender, EventArgs e)
        {
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVisibilityVariable);
        }

        /// <summary>
        /// F2 in either editor opens the matching input assistant, just as the buttons do. The
        /// sender is compared by reference against the two editor fields. Other keys are neither
        /// read nor marked handled, so they reach the editor unchanged.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F2 == e.KeyCode)
            {
                if (sender == _editorTraceVariable)
                {
                    _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
                }
                else if (sender == _editorVisibilityVariable)
                {
                    _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVisibilityVariable);
                }
            }
        }

        /// <summary>
        /// Forwards the display-variable-name check state as a user edit.
        /// </summary>
        private void _checkBoxDisplayVariableName_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.DisplayVariableNameChanged(_checkBoxDisplayVariableName.Checked);
            }
        }

        /// <summary>
        /// Sends the untrimmed text with false on every keystroke. _textBoxDescription_LostFocus
        /// sends the same text with true, so the listener can tell typing in progress from leaving
        /// the field.
        /// </summary>
        private void _textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.DescriptionChanged(_textBoxDescription.Text, false);
            }
        }

        /// <summary>
        /// Fires when focus leaves the box even if the text did not change, and passes true as the
        /// second argument.
        /// </summary>
        private void _textBoxDescription_LostFocus(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                _variableSettingsControlViewListener.DescriptionChanged(_textBoxDescription.Text, true);
            }
        }

        /// <summary>
        /// Only indices above 0 read an item, so both index 0 ("no axis") and −1 (no selection)
        /// report null. The 'as String' cast also yields null for any non-string item.
        /// </summary>
        private void _cmbAttachedYAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _variableSettingsControlViewListener != null)
            {
                String stYAxisDescription = null;
                if (0 < _cmbAttachedYAxis.SelectedIndex)
                {
                    stYAxisDescription = _cmbAttachedYAxis.Items[_cmbAttachedYAxis.SelectedIndex] as String;
                }
                _variableSettingsControlViewListener.AttacedYAxisChanged(stYAxisDescription);
            }
        }

        #endregion
        #endregion

        #region LayoutEngine
        /// <summary>
        /// WinForms asks this property for the engine that lays out the control. The engine is
        /// created on first request and reused, and its Layout replaces the default anchor and dock
        /// handling. The scale factors are read once when the engine is created.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null)
                {
                    _layoutEngine = new VariableSettingsControlLayoutEngine();
                }
                return _layoutEngine;
            }
        }
        /// <summary>
        /// Cached engine instance built lazily by the LayoutEngine getter.
        /// </summary>
        private VariableSettingsControlLayoutEngine _layoutEngine;

        /// <summary>
        /// Nested so it can reach VariableSettingsControl's private control fields. It derives a
        /// label column width from measured text, then stacks rows top to bottom with a fixed step.
        /// Design pixel values are multiplied by measured screen factors.
        /// </summary>
        private class VariableSettingsControlLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// Horizontal and vertical multipliers, fixed for the engine's lifetime.
            /// </summary>
            private float _fScaleFactorX;
            private float _fScaleFactorY;

            /// <summary>
            /// Takes Width of ScalingMeasuringForm.ScalingFactors as the X factor and Height as the
            /// Y factor.
            /// </summary>
            internal VariableSettingsControlLayoutEngine()
            {
                SizeF measuredFactors = ScalingMeasuringForm.ScalingFactors;
                this._fScaleFactorX = measuredFactors.Width;
                this._fScaleFactorY = measuredFactors.Height;
            }

            /// <summary>
            /// Truncates toward zero: at factor 1.25, 250 becomes 312 (from 312.5).
            /// </summary>
            private int ScaleHorizontally(int iWidth)
            {
                return (int)(iWidth * _fScaleFactorX);
            }

            /// <summary>
            /// Same truncation vertically: at factor 1.25, 21 becomes 26.
            /// </summary>
            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }

            /// <summary>
            /// Measures the control's current text in its own font and returns the component-wise
            /// maximum with the running size. For example, (100,13) and a measured (120,15) give
            /// (120,15).
            /// </summary>
            private Size GetMaxTextSize(Control control, Size currMaxSize)
            {
                Size currentControlTextSize = TextRenderer.MeasureText(control.Text, control.Font);
                int iMaxWidth = Math.Max(currMaxSize.Width, currentControlTextSize.Width);
                int iMaxHeight = Math.Max(currMaxSize.Height, currentControlTextSize.Height);
                return new Size(iMaxWidth, iMaxHeight);
            }

            /// <summary>
            /// Computes every row from scratch on each call, so the positions depend only on the
            /// control's size, the measured texts and the scale factors. At factor 1 with a widest
            /// text of 120×13, the label column is 140 wide and inputs start at x 162. Rows sit at
            /// y 21, 47, 73, 99, 125, 151, 177, 203 and 229, followed by the warning blocks.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                VariableSettingsControl varSettingsControl = (VariableSettingsControl)container;

                Size maxTextSize = Size.Empty;
                //Determine the max. width text
                maxTextSize = GetMaxTextSize(varSettingsControl._checkBoxActivateMaxWarningArea, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._checkBoxActivateMinWarningArea, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._checkBoxDisplayVariableName, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._labelCriticalLowerLimit, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._labelCriticalUpperLimit, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._labelVisibility, maxTextSize);
                maxTextSize = GetMaxTextSize(varSettingsControl._checkBoxDisplayVariableName, maxTextSize);
                // The label column is the widest measured text plus 20 unscaled pixels, so 120
                // becomes 140. The text height sizes the labels, and check boxes get 2 scaled
                // pixels more.
                int iLabelWidth = maxTextSize.Width + 20;
                int iHeight = maxTextSize.Height;
                int iCheckBoxHeight = iHeight + ScaleVertically(2);

                int iLabelHorizontalMargin = ScaleHorizontally(14);
                int iControlHorizontalMargin1 = ScaleHorizontally(6);
                int iControlVerticalMargin1 = ScaleVertically(21);
                int iComboBoxHeight = ScaleVertically(21);
                int iMinMaxWarningWidth = ScaleHorizontally(250);
                int iEditControlHeight = ScaleVertically(21);
                int iSpaceBetweenRows = ScaleVertically(5);
                int iIconControlHorizontalMargin = ScaleHorizontally(8);
                int iEditControlMargin = ScaleVertically(21);
                int iIconControlWidth = ScaleHorizontally(24);

                // Left edge of the input column, past the label margin, label column and icon
                // margin: 14 + 140 + 8 = 162 at factor 1.
                int iControlLeftPosition = iLabelHorizontalMargin + iLabelWidth + iIconControlHorizontalMargin;
                // Row step is the taller of edit and combo height plus the row gap, so 21 + 5 = 26
                // at factor 1.
                int iControlVerticalStep = Math.Max(iEditControlHeight, iComboBoxHeight) + iSpaceBetweenRows;

                int iVerticalMargin = ScaleVertically(10);

                int iWidth = varSettingsControl.Bounds.Width;
                int iGroupBoxHeight = varSettingsControl.Bounds.Height - SystemInformation.CaptionHeight;

                // The first row starts at the scaled top margin, 21 at factor 1, and every later
                // row adds the step to this running value.
                int iControlVerticalPosition = iControlVerticalMargin1;

                // The outer group box fills the whole control height and width, shifted one scaled
                // pixel to the right.
                Rectangle rect = varSettingsControl._groupBoxVariableSettings.Bounds;
                rect.X = ScaleHorizontally(1);
                rect.Y = 0;
                rect.Width = iWidth;
                rect.Height = varSettingsControl.Bounds.Height;
                varSettingsControl._groupBoxVariableSettings.Bounds = rect;

                // The signal combo takes the label column on the first row, beside the variable
                // editor, so that row has no text label.
                rect = varSettingsControl._cbSignal.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                rect.Width = iLabelWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cbSignal.Bounds = rect;

                rect = varSettingsControl._panelTraceVariable.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                // Leaves room on the right for one icon width and three icon margins. At width 500
                // and factor 1 this gives 500 − 162 − 24 − 24 = 290, a width the description box
                // reuses.
                int iControlWidth = iWidth - iControlLeftPosition - iIconControlWidth - 3 * iIconControlHorizontalMargin;
                rect.Width = iControlWidth;
                rect.Height = iEditControlHeight;
                // The editor exists only after InitializeVariableSelection, and it receives the
                // same rectangle as its panel.
                if (varSettingsControl._editorTraceVariable != null)
                {
                    varSettingsControl._editorTraceVariable.Bounds = rect;
                }
                varSettingsControl._panelTraceVariable.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelAttachedYAxis.Bounds;
                rect.X = iLabelHorizontalMargin;
                // Lowers the label by the difference between combo height and text height, so a
                // 13-high label moves down 8 and its bottom lines up with the 21-high combo.
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelAttachedYAxis.Bounds = rect;

                rect = varSettingsControl._cmbAttachedYAxis.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cmbAttachedYAxis.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._checkBoxDisplayVariableName.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                // The check box is wider than the label column by the text height plus a margin,
                // giving it room beyond the widest text.
                rect.Width = iLabelWidth + iHeight + iIconControlHorizontalMargin;
                rect.Height = iCheckBoxHeight;
                varSettingsControl._checkBoxDisplayVariableName.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelDescription.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iEditControlHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelDescription.Bounds = rect;

                rect = varSettingsControl._textBoxDescription.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iControlWidth;
                rect.Height = iEditControlHeight;
                varSettingsControl._textBoxDescription.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelGraphColor.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelGraphColor.Bounds = rect;

                rect = varSettingsControl._GraphColorSelectionControl.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                // Color pickers are wider than the 250-wide combos by an icon margin and an icon
                // width, 250 + 8 + 24 = 282 at factor 1.
                rect.Width = iMinMaxWarningWidth + iIconControlHorizontalMargin + iIconControlWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._GraphColorSelectionControl.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelGraphType.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelGraphType.Bounds = rect;

                rect = varSettingsControl._cmbLineType.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cmbLineType.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelLineWidth.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelLineWidth.Bounds = rect;

                rect = varSettingsControl._cmbLineWidth.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cmbLineWidth.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelLineStyle.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelLineStyle.Bounds = rect;

                rect = varSettingsControl._cmbLineStyle.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cmbLineStyle.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelPointType.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelPointType.Bounds = rect;

                rect = varSettingsControl._cmbPointType.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._cmbPointType.Bounds = rect;

                // Adds a scaled 10-pixel gap before the min warning block, so at factor 1 the
                // point type row at 229 is followed by the min check box at 265.
                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep + iVerticalMargin;

                rect = varSettingsControl._checkBoxActivateMinWarningArea.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                rect.Width = iLabelWidth + iHeight + iIconControlHorizontalMargin;
                rect.Height = iCheckBoxHeight;
                varSettingsControl._checkBoxActivateMinWarningArea.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelCriticalLowerLimit.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iEditControlHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelCriticalLowerLimit.Bounds = rect;

                rect = varSettingsControl._textBoxCriticalLowerLimit.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iEditControlHeight;
                varSettingsControl._textBoxCriticalLowerLimit.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelMinWarningColor.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelMinWarningColor.Bounds = rect;

                rect = varSettingsControl._MinWarningColorSelectionControl.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth + iIconControlHorizontalMargin + iIconControlWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._MinWarningColorSelectionControl.Bounds = rect;

                // The same extra gap separates the min color row at 317 from the max check box at
                // 353.
                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep + iVerticalMargin;

                rect = varSettingsControl._checkBoxActivateMaxWarningArea.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                rect.Width = iLabelWidth + iHeight + iIconControlHorizontalMargin;
                rect.Height = iCheckBoxHeight;
                varSettingsControl._checkBoxActivateMaxWarningArea.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelCriticalUpperLimit.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iEditControlHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelCriticalUpperLimit.Bounds = rect;

                rect = varSettingsControl._textBoxCriticalUpperLimit.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth;
                rect.Height = iEditControlHeight;
                varSettingsControl._textBoxCriticalUpperLimit.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                rect = varSettingsControl._labelMaxWarningColor.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition + Math.Max(0, iComboBoxHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelMaxWarningColor.Bounds = rect;

                rect = varSettingsControl._MaxWarningColorSelectionControl.Bounds;
                rect.X = iControlLeftPosition;
                rect.Y = iControlVerticalPosition;
                rect.Width = iMinMaxWarningWidth + iIconControlHorizontalMargin + iIconControlWidth;
                rect.Height = iComboBoxHeight; //make control heigher
                varSettingsControl._MaxWarningColorSelectionControl.Bounds = rect;

                iControlVerticalPosition = iControlVerticalPosition + iControlVerticalStep;

                // The dynamic appearance box starts one step below the max color row (405, then
                // 431) and spans the width minus the label margin on both sides. Its height runs
                // down to the top margin above the control's bottom edge, so a 600-high control
                // gives 600 − 431 − 21 = 148.
                rect = varSettingsControl._gbDynamicAppearance.Bounds;
                rect.X = iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                rect.Width = iWidth - (2 * iLabelHorizontalMargin);
                rect.Height = varSettingsControl.Bounds.Height - iControlVerticalPosition - iControlVerticalMargin1;
                varSettingsControl._gbDynamicAppearance.Bounds = rect;

                // Children of the inner group box use its coordinates, so the row position
                // restarts at the top margin.
                iControlVerticalPosition = iControlVerticalMargin1;

                rect = varSettingsControl._labelVisibility.Bounds;
                rect.X = iControlHorizontalMargin1;
                rect.Y = iControlVerticalPosition + Math.Max(0, iEditControlHeight - iHeight);
                rect.Width = iLabelWidth;
                rect.Height = iHeight;
                varSettingsControl._labelVisibility.Bounds = rect;

                rect = varSettingsControl._panelVisibilityVariable.Bounds;
                // Shifting X and width back by the label margin offsets the inner box's own left
                // edge. This keeps the editor aligned with the column above: 162 − 14 = 148 inside
                // a box at 14, and 290 − 14 = 276 wide.
                rect.X = iControlLeftPosition - iLabelHorizontalMargin;
                rect.Y = iControlVerticalPosition;
                rect.Width = iControlWidth - iLabelHorizontalMargin;
                rect.Height = iEditControlHeight;
                if (varSettingsControl._editorVisibilityVariable != null)
                {
                    varSettingsControl._editorVisibilityVariable.Bounds = rect;
                }
                varSettingsControl._panelVisibilityVariable.Bounds = rect;

                // Only the button's Y is set; its X and size keep their designer values.
                rect = varSettingsControl._btLauchInputAssistantVisibility.Bounds;
                rect.Y = iControlVerticalPosition;
                varSettingsControl._btLauchInputAssistantVisibility.Bounds = rect;

                // Returning false tells WinForms the parent container does not need to run its
                // layout again.
                return false;
            }
        }
        #endregion
    }
}
