/*
 * This is a Windows Forms view for editing the trace settings of one variable: the variable
 * expression, a signal choice, the graph color, the line and point type, and two optional warning
 * areas, each with a limit text and a color. A controller set through Controller pushes values in
 * through the SetEnabled/SetVisible/ShowError calls and the Show methods. User edits flow back out
 * through the change handlers. Each Show method raises _bFromController around its write, so the
 * handler fired by that write does not echo the value back to the controller.
 * InitializeVariableSelection has to run before ShowVariable or Select, because both use the IEC
 * editor it creates inside _panelTraceVariable. A nested layout engine places every child row by
 * row, scaling its fixed pixel sizes by the screen factors.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Collections.Generic;

// User-defined using directives
using System.Diagnostics;
using System.Xml.Serialization;
using System.Text;
using System.Drawing;

namespace PELTELOR.ElreVia.Trace.Configuration.Variable
{
	public class VariableSettingsControl : UserControl, IVariableSettingsControlModelListener
	{
		/// <summary>
		/// Help location for this dialog, given as a compiled help file and a topic page within it.
		/// </summary>
		internal const string HelpURL = "elrevia.chm::/_cds_dlg_trace_configuration.htm";

		/// <summary>
		/// Created lazily by InitializeVariableSelection and null until then; SetEnabled, SetFocus
		/// and the layout engine check for null, while ShowVariable and Select use it directly.
		/// </summary>
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor3 _editorTraceVariable;
		/// <summary>
		/// Receives user edits. The change handlers skip it while it is null, but the
		/// input-assistant button and the F2 key call it directly, so it must be set before the
		/// user can reach them.
		/// </summary>
		private IVariableSettingsControlViewListener _variableSettingsControlViewListener;
		/// <summary>
		/// True only while a Show method is writing to a widget; every change handler tests it so
		/// that values set by the controller are not reported back as user edits.
		/// </summary>
		private bool _bFromController;
		/// <summary>
		/// Built on first access to the LayoutEngine property and reused after that.
		/// </summary>
		VariableSettingsControlLayoutEngine _layoutEngine;

		private System.Windows.Forms.Panel _panelTraceVariable;
		/// <summary>
		/// Item index and ELineType value are treated as the same number, both here and in the
		/// selection handler.
		/// </summary>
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
		private System.Windows.Forms.ErrorProvider _errorProvider;
		/// <summary>
		/// Holds two resource items; the selected index is cast to ESignal and back.
		/// </summary>
		private System.Windows.Forms.ComboBox _cbSignal;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip m_tt;
		/// <summary>
		/// The three designer items are replaced as soon as ShowPointTypes runs; the index is
		/// treated as the EPointType value.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbPointType;
		private System.Windows.Forms.Label _labelPointType;
		private PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl _MaxWarningColorSelectionControl;
		private PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl _MinWarningColorSelectionControl;
		private PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl _GraphColorSelectionControl;
		/// <summary>
		/// Shown instead of _cbSignal when SetVisible hides the signal combo for
		/// ParameterSelection.
		/// </summary>
		private System.Windows.Forms.Label _VariableLabel;

		/// <summary>
		/// Builds the designer children only; the IEC editor is added later by
		/// InitializeVariableSelection.
		/// </summary>
		public VariableSettingsControl()
		{
			InitializeComponent();
		}

		#region Implementation of IDispose

		/// <summary>
		/// The components container owns the error provider and the tooltip, so disposing it
		/// releases both before the base control is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Write-only link to the controller; a null value turns off reporting from the change
		/// handlers.
		/// </summary>
		internal IVariableSettingsControlViewListener Controller
		{
			set { _variableSettingsControlViewListener = value; }
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Designer code that creates the children, applies localized text and sizes from
		/// resources, and wires the change handlers. The layout engine below reassigns the bounds
		/// of these children whenever this control lays out.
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
			this._VariableLabel = new System.Windows.Forms.Label();
			this._MaxWarningColorSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
			this._MinWarningColorSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
			this._GraphColorSelectionControl = new PELTELOR.ElreVia.Trace.Configuration.Common.ColorSelectionControl();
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
			this._groupBoxVariableSettings.SuspendLayout();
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
			this._groupBoxVariableSettings.Controls.Add(this._VariableLabel);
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
			// _VariableLabel
			// 
			resources.ApplyResources(this._VariableLabel, "_VariableLabel");
			this._VariableLabel.Name = "_VariableLabel";
			// 
			// _MaxWarningColorSelectionControl
			// 
			resources.ApplyResources(this._MaxWarningColorSelectionControl, "_MaxWarningColorSelectionControl");
			this._MaxWarningColorSelectionControl.Name = "_MaxWarningColorSelectionControl";
			this._MaxWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMaxWarningColor_SelectedColorChanged);
			// 
			// _MinWarningColorSelectionControl
			// 
			resources.ApplyResources(this._MinWarningColorSelectionControl, "_MinWarningColorSelectionControl");
			this._MinWarningColorSelectionControl.Name = "_MinWarningColorSelectionControl";
			this._MinWarningColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._colorPickerMinWarningColor_SelectedColorChanged);
			// 
			// _GraphColorSelectionControl
			// 
			resources.ApplyResources(this._GraphColorSelectionControl, "_GraphColorSelectionControl");
			this._GraphColorSelectionControl.Name = "_GraphColorSelectionControl";
			this._GraphColorSelectionControl.SelectedColorChanged += new System.EventHandler(this.GraphColorPicker_SelectedColorChanged);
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
			// VariableSettingsControl
			// 
			this.Controls.Add(this._groupBoxVariableSettings);
			resources.ApplyResources(this, "$this");
			this.Name = "VariableSettingsControl";
			this._groupBoxVariableSettings.ResumeLayout(false);
			this._groupBoxVariableSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Implementation of IVariableSettingsControlModelListener

		/// <summary>
		/// Each position enables or disables a label together with its input; positions not listed
		/// here are ignored.
		/// </summary>
		public void SetEnabled(EditorPosition editorPosition, bool bEnable)
		{
			switch (editorPosition)
			{
				case EditorPosition.Variable:
				{
					_panelTraceVariable.Enabled = bEnable;
                    // The editor may not exist yet. ReadOnly is set to mirror the enabled state,
                    // so a disabled editor also refuses typing.
                    if (_editorTraceVariable != null && _editorTraceVariable.Control != null)
                    {
                        _editorTraceVariable.Control.Enabled = bEnable;
                        _editorTraceVariable.ReadOnly = !bEnable;
                    }

					// The signal combo and its substitute label follow the variable row's state.
					_cbSignal.Enabled = bEnable;
					_VariableLabel.Enabled = bEnable;
					break;
				}
				case EditorPosition.LauchInputAssistantVariable:
				{
					_btLauchInputAssistant.Enabled = bEnable;
					break;
				}
				case EditorPosition.MinWarningArea:
				{
					_labelCriticalLowerLimit.Enabled = bEnable;
					_textBoxCriticalLowerLimit.Enabled = bEnable;
					break;
				}
				case EditorPosition.MinColor:
				{
					_labelMinWarningColor.Enabled = bEnable;
					_MinWarningColorSelectionControl.Enabled = bEnable;
					break;
				}
				case EditorPosition.MaxWarningArea:
				{
					_labelCriticalUpperLimit.Enabled = bEnable;
					_textBoxCriticalUpperLimit.Enabled = bEnable;
					break;
				}
				case EditorPosition.MaxColor:
				{
					_labelMaxWarningColor.Enabled = bEnable;
					_MaxWarningColorSelectionControl.Enabled = bEnable;
					break;
				}
			}
		}

        /// <summary>
        /// Only ParameterSelection is handled. It shows the signal combo or the label, always the
        /// opposite of each other, and the layout engine positions whichever is visible.
        /// </summary>
        public void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            switch (editorPosition)
            {
                case EditorPosition.ParameterSelection:
                    {
                        _cbSignal.Visible = bVisible;
                        _VariableLabel.Visible = ! bVisible;
                        break;
                    }
            }
        }


		/// <summary>
		/// Only the variable editor can take focus this way, and only once it has been created.
		/// </summary>
		public void SetFocus(EditorPosition editorPosition)
		{
			switch (editorPosition)
			{
				case EditorPosition.Variable:
				{
					if (_editorTraceVariable != null && _editorTraceVariable.Control != null)
					{
						_editorTraceVariable.Control.Focus();
						_editorTraceVariable.Control.Select();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Puts the message on the error provider beside the matching input; a variable error
		/// attaches to the panel that hosts the editor. Positions without a case are ignored.
		/// </summary>
		public void ShowError(EditorPosition editorPosition, string stErrorMsg)
		{
			switch (editorPosition)
			{
				case EditorPosition.Variable:
				{
					_errorProvider.SetError(_panelTraceVariable, stErrorMsg);
					_errorProvider.SetIconAlignment(_panelTraceVariable, ErrorIconAlignment.MiddleLeft);
					break;
				}
				case EditorPosition.MinWarningArea:
				{
					_errorProvider.SetError(_textBoxCriticalLowerLimit, stErrorMsg);
					_errorProvider.SetIconAlignment(_textBoxCriticalLowerLimit, ErrorIconAlignment.MiddleLeft);
					break;
				}
				case EditorPosition.MaxWarningArea:
				{
					_errorProvider.SetError(_textBoxCriticalUpperLimit, stErrorMsg);
					_errorProvider.SetIconAlignment(_textBoxCriticalUpperLimit, ErrorIconAlignment.MiddleLeft);
					break;
				}
			}
		}

		/// <summary>
		/// Highlights part of the variable text. Nothing happens unless the length is positive, the
		/// offset is not negative and the position is Main; for example, offset 3 with length 0
		/// selects nothing.
		/// </summary>
		public void Select(PELTELOR.ElreVia.TraceObject.InputPosition inputPosition, short sOffset, int nLength)
		{
			if ((nLength > 0) && (sOffset >= 0))
			{
				if (inputPosition == PELTELOR.ElreVia.TraceObject.InputPosition.Main)
				{
					_editorTraceVariable.Select(sOffset, nLength);
				}
			}
		}

		/// <summary>
		/// Creates the editor only once; later calls are ignored, so the categories and callback
		/// from the first call stay in effect.
		/// </summary>
		public void InitializeVariableSelection(
			InputAssistant.IInputAssistantCategory[] inputAssistantCategories,
			IECTextEditor.IntelliSenseItemsCallback callback)
		{
			if (_editorTraceVariable == null)
			{
				_editorTraceVariable = Common.Utils.CreateIECEditor(
					_panelTraceVariable, 
					new EventHandler(TraceVariable_TextChanged),
					true, inputAssistantCategories, callback);
				// Lets F2 inside the editor open the input assistant through OnKeyDown.
				_editorTraceVariable.KeyDown += OnKeyDown;
            }
        }
        
		/// <summary>
		/// ReadOnly is cleared just for the write and then restored, so the controller can set the
		/// text even while the editor is disabled.
		/// </summary>
		public void ShowVariable(string stVariable)
		{
			_bFromController = true;
			try
			{
				bool readOnly = _editorTraceVariable.ReadOnly;
                _editorTraceVariable.ReadOnly = false;
                _editorTraceVariable.Text = stVariable;
                _editorTraceVariable.ReadOnly = readOnly;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// The enum value is used directly as the combo index; for example, a signal whose value is
		/// 1 selects the second item.
		/// </summary>
		public void ShowSignal(Common.ESignal eSignal)
		{
			_bFromController = true;
			try
			{
				_cbSignal.SelectedIndex = (byte) eSignal;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Sets the graph color without reporting it back through
		/// GraphColorPicker_SelectedColorChanged.
		/// </summary>
		public void ShowGraphColor(Color color)
		{
			_bFromController = true;
			try
			{
				_GraphColorSelectionControl.SetSelectedColor(color);
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Rebuilds the list, skipping any type that has no localized name or no icon. ShowLineType
		/// and the selection handler use the enum value as the index, so the list is expected to
		/// hold the values in order from zero.
		/// </summary>
		public void ShowLineTypes(ICollection<ELineType> lineTypes)
		{
			_bFromController = true;
			try
			{
				_cmbLineType.Items.Clear();
				foreach (ELineType eType in lineTypes)
				{
					string stName = Common.Utils.GetLocalizedName(eType);
				    if (!string.IsNullOrEmpty(stName))
				    {
				        Icon icn = Common.Utils.GetIcon(eType);
				        if (icn != null)
				        {
				            Controls.Controls.IconComboBoxItem item = new Controls.Controls.IconComboBoxItem(stName, icn, eType);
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
		/// The enum value becomes the selected index, so it has to fall within the list filled by
		/// ShowLineTypes.
		/// </summary>
		public void ShowLineType(ELineType eLineType)
		{
			_bFromController = true;
			try
			{
				_cmbLineType.SelectedIndex = (byte) eLineType;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Rebuilds the point-type list on the same rules as ShowLineTypes, skipping entries
		/// without a name or an icon.
		/// </summary>
		public void ShowPointTypes(ICollection<EPointType> pointTypes)
		{
			_bFromController = true;
			try
			{
				_cmbPointType.Items.Clear();
				foreach (EPointType eType in pointTypes)
				{
					string stName = Common.Utils.GetLocalizedName(eType);
                    if (!string.IsNullOrEmpty(stName))
				    {
				        Icon icn = Common.Utils.GetIcon(eType);
				        if (icn != null)
				        {
				            Controls.Controls.IconComboBoxItem item = new Controls.Controls.IconComboBoxItem(stName, icn, eType);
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
		/// The enum value becomes the selected index of the list filled by ShowPointTypes.
		/// </summary>
		public void ShowPointType(EPointType ePointType)
		{
			_bFromController = true;
			try
			{
				_cmbPointType.SelectedIndex = (byte) ePointType;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Setting Checked fires CheckedChanged, which the flag keeps from reaching the controller.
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
		/// The text is shown as given; the TextChanged it fires is suppressed by the flag.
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
		/// Sets the lower-warning color without reporting it back to the controller.
		/// </summary>
		public void ShowMinWarningColor(Color color)
		{
			_bFromController = true;
			try
			{
				_MinWarningColorSelectionControl.SetSelectedColor( color);
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Setting Checked fires CheckedChanged, which the flag keeps from reaching the controller.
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
		/// The text is shown as given; the TextChanged it fires is suppressed by the flag.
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
		/// Sets the upper-warning color without reporting it back to the controller.
		/// </summary>
		public void ShowMaxWarningColor(Color color)
		{
			_bFromController = true;
			try
			{
				_MaxWarningColorSelectionControl.SetSelectedColor(color);
			}
			finally
			{
				_bFromController = false;
			}
		}
		#endregion

		#region Implementation of EventHandlers

		/// <summary>
		/// Sends the editor text with surrounding whitespace trimmed, so " x " arrives as "x".
		/// </summary>
		private void TraceVariable_TextChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.VariableChanged(_editorTraceVariable.Text.Trim());
				}
			}
		}

		/// <summary>
		/// Reports the new check state of the lower warning area.
		/// </summary>
		private void _checkBoxActivateMinWarningArea_CheckedChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.ActivateMinWarningOptionChanged(_checkBoxActivateMinWarningArea.Checked);
				}
			}
		}

		/// <summary>
		/// Reports the new check state of the upper warning area.
		/// </summary>
		private void _checkBoxActivateMaxWarningArea_CheckedChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.ActivateMaxWarningOptionChanged(_checkBoxActivateMaxWarningArea.Checked);
				}
			}
		}

		/// <summary>
		/// Reads the picker's current color and passes it on.
		/// </summary>
		private void GraphColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					Color color = _GraphColorSelectionControl.SelectedColor;
					_variableSettingsControlViewListener.GraphColorChanged(color);
				}
			}
		}

		/// <summary>
		/// Converts the selected index back to ELineType through byte; an index of -1 would become
		/// 255.
		/// </summary>
		private void _cbLineType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.LineTypeChanged((ELineType) (byte)_cmbLineType.SelectedIndex);
				}
			}
		}

		/// <summary>
		/// Converts the selected index back to EPointType through byte.
		/// </summary>
		private void _cbPointType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.PointTypeChanged((EPointType) (byte)_cmbPointType.SelectedIndex);
				}
			}
		}

		/// <summary>
		/// Passes on the color now selected for the lower warning area.
		/// </summary>
		private void _colorPickerMinWarningColor_SelectedColorChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					Color color = _MinWarningColorSelectionControl.SelectedColor;
					_variableSettingsControlViewListener.MinWarningColorChanged(color);
				}
			}
		}

		/// <summary>
		/// Passes on the color now selected for the upper warning area.
		/// </summary>
		private void _colorPickerMaxWarningColor_SelectedColorChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					Color color = _MaxWarningColorSelectionControl.SelectedColor;
					_variableSettingsControlViewListener.MaxWarningColorChanged(color);
				}
			}
		}

		/// <summary>
		/// Forwards the trimmed lower-limit text; the controller parses and validates it.
		/// </summary>
		private void _textBoxCriticalLowerLimit_TextChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.LowerLimitChanged(_textBoxCriticalLowerLimit.Text.Trim());
				}
			}
		}

		/// <summary>
		/// Forwards the trimmed upper-limit text.
		/// </summary>
		private void _textBoxCriticalUpperLimit_TextChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					_variableSettingsControlViewListener.UpperLimitChanged(_textBoxCriticalUpperLimit.Text.Trim());
				}
			}
		}

		/// <summary>
		/// Converts the selected index back to ESignal through byte.
		/// </summary>
		private void _cbSignal_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ( ! _bFromController)
			{
				if (_variableSettingsControlViewListener != null)
				{
					PELTELOR.ElreVia.Trace.Configuration.Common.ESignal signal = (PELTELOR.ElreVia.Trace.Configuration.Common.ESignal) (byte) _cbSignal.SelectedIndex;
					_variableSettingsControlViewListener.SignalChanged(signal);
				}
			}
		}

		/// <summary>
		/// Asks the controller to open the input assistant for the variable row, passing this
		/// control as the owner.
		/// </summary>
		private void _btLauchInputAssistant_Click(object sender, EventArgs e)
		{
            _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
		}

        /// <summary>
        /// F2 opens the same assistant as the button, but only for key events raised by the
        /// variable editor.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F2 == e.KeyCode )
            {
                if (sender == _editorTraceVariable)
                {
                    _variableSettingsControlViewListener.LauchInputAssistant(this, EditorPosition.LauchInputAssistantVariable);
                }
            }
        }
        #endregion

        /// <summary>
        /// Windows Forms asks this property for the engine that positions the children; it is
        /// created once and then reused.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (_layoutEngine == null )
                {
                    _layoutEngine = new VariableSettingsControlLayoutEngine();
                }
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Computes every child's bounds from measured label text and pixel sizes scaled by the
        /// screen factors.
        /// </summary>
        private class VariableSettingsControlLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// The scale factors are read once, when the engine is constructed.
            /// </summary>
            float _fScaleFactorX;
            float _fScaleFactorY;

            internal VariableSettingsControlLayoutEngine()
            {
                SizeF factor = PELTELOR.ElreVia.Trace.Configuration.Common.ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = factor.Width;
                _fScaleFactorY = factor.Height;
            }

            /// <summary>
            /// The cast truncates; for example, 14 at a factor of 1.25 gives 17.5, which becomes
            /// 17.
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
            /// Returns a running maximum; each call widens or heightens the size to fit the
            /// control's measured text.
            /// </summary>
            private Size GetMaxTextSize(Control control, Size currMaxSize)
            {
                Size sizeNew = TextRenderer.MeasureText(control.Text, control.Font);
                int iMaxWidth = Math.Max(currMaxSize.Width, sizeNew.Width);
                int iMaxHeight = Math.Max(currMaxSize.Height, sizeNew.Height);
                return new Size(iMaxWidth, iMaxHeight);
            }

            /// <summary>
            /// Places the children top to bottom. Each row has a label in the left column and an
            /// input in the right column, and iVariableHight moves down one row pitch after each
            /// input.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                VariableSettingsControl settingsControl = (VariableSettingsControl)container;
                // Only the check boxes and limit labels are measured. Their widest text plus 20
                // sets the label column; for example, text 130 wide and 15 high gives a column 150
                // wide.
                Size TestSize = Size.Empty;
                TestSize = GetMaxTextSize(settingsControl._checkBoxActivateMaxWarningArea, TestSize);
                TestSize = GetMaxTextSize(settingsControl._checkBoxActivateMinWarningArea, TestSize);
                TestSize = GetMaxTextSize(settingsControl._labelCriticalLowerLimit, TestSize);
                TestSize = GetMaxTextSize(settingsControl._labelCriticalUpperLimit, TestSize);
                int iMaxWidth = TestSize.Width + 20;
                int iMaxHeight = TestSize.Height;
                // Check-box height: one text line plus 2 scaled pixels.
                int iVerticalSpace = iMaxHeight + ScaleVertically(2);
                int iLeftMargin = ScaleHorizontally(14);
                int iControlHeight = ScaleVertically(21);
                int iComboBoxHeight = ScaleVertically(21);
                int iTextBoxWidth = ScaleHorizontally(250);
                int iTextBoxHeight = ScaleVertically(21);
                int iControlTopSpaceOffset = ScaleVertically(5);
                int iWidthSpaceOffset = ScaleHorizontally(8);
                int iColorPickerControlOffset = ScaleHorizontally(3);
                int iMarginToControls = ScaleHorizontally(24);
                // Left edge of the input column; at scale 1 with a 150-wide label column this is
                // 14 + 150 + 8 = 172.
                int iPositionX = iLeftMargin + iMaxWidth + iWidthSpaceOffset;
                // Row pitch; at scale 1 it is 21 + 5 = 26.
                int iVerticalSpaceMin = Math.Max(iTextBoxHeight, iControlHeight) + iControlTopSpaceOffset;
                int iVerticalLargeSpace = ScaleVertically(10);
                int iWidthGroupBox = settingsControl.Bounds.Width;
                int iHeightGroupBox = settingsControl.Bounds.Height;
                int iBorderHeight = SystemInformation.CaptionHeight;
                // The first row starts one control height below the top, which is 21 at scale 1.
                int iVariableHight = iControlHeight;
                {
                    // The group box fills the control's width and height, moved right by one
                    // scaled pixel.
                    Rectangle BoundsGroupBox = settingsControl._groupBoxVariableSettings.Bounds;
                    BoundsGroupBox.X = ScaleHorizontally(1);
                    BoundsGroupBox.Y = 0;
                    BoundsGroupBox.Width = iWidthGroupBox;
                    BoundsGroupBox.Height = settingsControl.Bounds.Height;
                    settingsControl._groupBoxVariableSettings.Bounds = BoundsGroupBox;
                }
                {
                    // Positions whichever of the signal combo and the label is visible.
                    Control variableLabel = settingsControl._cbSignal;
                    if (!variableLabel.Visible)
                        variableLabel = settingsControl._VariableLabel;

                    Rectangle bounds = variableLabel.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight;
                    bounds.Width = iMaxWidth;
                    bounds.Height = iControlHeight;
                    variableLabel.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._panelTraceVariable.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    // Editor width is the control width minus the input column start, the right
                    // margin and three gaps. For example, 500 − 172 − 24 − 24 = 280 at scale 1,
                    // and this value replaces the 250 default for every row below.
                    int iWidth = iWidthGroupBox - iPositionX - iMarginToControls - (3 * iWidthSpaceOffset);
                    bounds.Width = iWidth;
                    bounds.Height = iTextBoxHeight;
                    // When the editor exists it gets the same rectangle as its panel.
                    if (settingsControl._editorTraceVariable != null)
                    {
                        settingsControl._editorTraceVariable.Bounds = bounds;
                    }
                    settingsControl._panelTraceVariable.Bounds = bounds;
                    iTextBoxWidth = iWidth;
                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelGraphColor.Bounds;
                    bounds.X = iLeftMargin;
                    // The label is moved down by the difference between control and text height,
                    // so its bottom lines up with the input; for 21 and 15 the shift is 6.
                    bounds.Y = iVariableHight + Math.Max(0, iControlHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelGraphColor.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._GraphColorSelectionControl.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    // Color pickers are 3 scaled pixels wider than the other inputs.
                    bounds.Width = iTextBoxWidth + iColorPickerControlOffset;
                    bounds.Height = iControlHeight;
                    settingsControl._GraphColorSelectionControl.Bounds = bounds;
                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelGraphType.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight + Math.Max(0, iControlHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelGraphType.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._cmbLineType.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth;
                    bounds.Height = iControlHeight;
                    settingsControl._cmbLineType.Bounds = bounds;

                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelPointType.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight + Math.Max(0, iControlHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelPointType.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._cmbPointType.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth;
                    bounds.Height = iControlHeight;
                    settingsControl._cmbPointType.Bounds = bounds;

                    // An extra 10 scaled pixels separate the display rows from the lower warning
                    // section.
                    iVariableHight += iVerticalSpaceMin + iVerticalLargeSpace;
                }
                {
                    Rectangle bounds = settingsControl._checkBoxActivateMinWarningArea.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight;
                    // The check box spans the label column plus the text height and one gap.
                    bounds.Width = iMaxWidth + iMaxHeight + iWidthSpaceOffset;
                    bounds.Height = iVerticalSpace;
                    settingsControl._checkBoxActivateMinWarningArea.Bounds = bounds;

                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelCriticalLowerLimit.Bounds;
                    bounds.X = iLeftMargin;
                    // Same bottom alignment as the other labels, measured against the text box
                    // height.
                    bounds.Y = iVariableHight + Math.Max(0, iTextBoxHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelCriticalLowerLimit.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._textBoxCriticalLowerLimit.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth;
                    bounds.Height = iTextBoxHeight;
                    settingsControl._textBoxCriticalLowerLimit.Bounds = bounds;

                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelMinWarningColor.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight + Math.Max(0, iControlHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelMinWarningColor.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._MinWarningColorSelectionControl.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth + iColorPickerControlOffset;
                    bounds.Height = iControlHeight;
                    settingsControl._MinWarningColorSelectionControl.Bounds = bounds;

                    // An extra gap separates the lower warning section from the upper one.
                    iVariableHight += iVerticalSpaceMin + iVerticalLargeSpace;
                }

                {
                    Rectangle bounds = settingsControl._checkBoxActivateMaxWarningArea.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight;
                    bounds.Width = iMaxWidth + iMaxHeight + iWidthSpaceOffset;
                    bounds.Height = iVerticalSpace;
                    settingsControl._checkBoxActivateMaxWarningArea.Bounds = bounds;

                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelCriticalUpperLimit.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight + Math.Max(0, iTextBoxHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelCriticalUpperLimit.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._textBoxCriticalUpperLimit.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth;
                    bounds.Height = iTextBoxHeight;
                    settingsControl._textBoxCriticalUpperLimit.Bounds = bounds;

                    iVariableHight += iVerticalSpaceMin;
                }
                {
                    Rectangle bounds = settingsControl._labelMaxWarningColor.Bounds;
                    bounds.X = iLeftMargin;
                    bounds.Y = iVariableHight + Math.Max(0, iControlHeight - iMaxHeight);
                    bounds.Width = iMaxWidth;
                    bounds.Height = iMaxHeight;
                    settingsControl._labelMaxWarningColor.Bounds = bounds;
                }
                {
                    Rectangle bounds = settingsControl._MaxWarningColorSelectionControl.Bounds;
                    bounds.X = iPositionX;
                    bounds.Y = iVariableHight;
                    bounds.Width = iTextBoxWidth + iColorPickerControlOffset;
                    bounds.Height = iControlHeight;
                    settingsControl._MaxWarningColorSelectionControl.Bounds = bounds;
                }

                // Returning false tells Windows Forms that the parent does not need to lay out
                // again.
                return false;
            }
        }

    }
}
