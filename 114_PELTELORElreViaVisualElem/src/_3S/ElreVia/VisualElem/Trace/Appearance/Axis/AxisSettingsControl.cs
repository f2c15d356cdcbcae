/*
 * A WinForms user control that edits how a trace axis looks: scale mode, minimum, maximum, length,
 * grid and its color, description, tick marks and font. It is the view half of a pair; the
 * controller behind the Controller property pushes values in through the Show, SetVisible,
 * SetEnabled and ShowError methods. Each Show method raises _bFromController while it writes, so
 * the change events that the write raises are not sent back to the controller. User edits reach
 * the controller through the private event handlers, which forward raw text or check state, but
 * only once the Controller property has been read and the listener exists.
 */
#region Used Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.VisualElem.Trace.Common;

using PELTELOR.ElreVia.VisualStyles;
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;

#endregion // Used Namespaces

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
  internal sealed class AxisSettingsControl : UserControl, IAxisSettingsControlModelListener
  {
    #region Construction

    /// <summary>
    /// Runs no InitializeComponent, so an instance built this way has none of its child controls
    /// and no context for a controller.
    /// </summary>
    public AxisSettingsControl()
    {
    }

    /// <summary>
    /// The five context values are only stored here; they are handed on unchanged when the
    /// Controller property first builds the controller.
    /// </summary>
    internal AxisSettingsControl(ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? ulTaskCycleTimeMicros, Int32 iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer)
    {
      _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;
      _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
      _iProjectHandle = iProjectHandle;
      _gdVisualization = gdVisualization;
      _eConsumer = eConsumer;
      m_errorCtrls = new List<Control>();
      // This call creates the child controls and attaches every event handler, so it must run
      // before any Show or Set method is called.
      InitializeComponent();
    }

    #endregion

    #region Public members

    #region Private variables

    /// <summary>
    /// True only while a Show method writes into a control; the event handlers test it so that
    /// controller-driven writes do not loop back as user edits.
    /// </summary>
    private bool _bFromController = false;
    /// <summary>
    /// Null until Controller is first read, and every event handler checks it, so edits made before
    /// then are dropped rather than forwarded.
    /// </summary>
    private IAxisSettingsControlViewListener _axisSettingsControlViewListener;

    private ITraceMgrPacket _traceMgrPacketWorkingCopy;
    private ulong? _ulTaskCycleTimeMicros;
    private Int32 _iProjectHandle;
    private Guid _gdVisualization;
    private ETraceMgrPacketConsumer _eConsumer;
    #endregion // Private variables

    #region IAxisSettingsControlModelListener Members

    /// <summary>
    /// Builds the controller on first read from this control and the stored context, then returns
    /// the same instance on every later read.
    /// </summary>
    internal IAxisSettingsControlViewListener Controller
    {
      get
      {
        if (_axisSettingsControlViewListener == null)
        {
          _axisSettingsControlViewListener = new AxisSettingsControlController(this, _traceMgrPacketWorkingCopy, _ulTaskCycleTimeMicros, _iProjectHandle, _gdVisualization, _eConsumer);
        }
        return _axisSettingsControlViewListener;
      }
    }

    /// <summary>
    /// Positions not handled by a case here, such as GridColor or FixedSpacing, are ignored.
    /// </summary>
    public void SetVisible(EditorPosition editorPosition, bool bVisible)
    {
      switch (editorPosition)
      {
        case EditorPosition.DisplayMode:
          // DisplayMode can only hide the mode group and its buttons; passing true leaves their
          // visibility as it is.
          if (!bVisible)
          {
            m_gpMode.Visible = false;
            m_rbAuto.Visible = false;
            m_rbFixed.Visible = false;
            m_rbFixedLength.Visible = false;
          }
          break;
        case EditorPosition.FixedLength:
          m_rbFixedLength.Visible = bVisible;
          if (!bVisible)
          {
            // Moves m_rbFixed into the slot of the hidden button to close the gap; showing
            // FixedLength again does not move m_rbFixed back.
            m_rbFixed.Location = m_rbFixedLength.Location;
          }
          break;
        case EditorPosition.Minimum:
          m_lbMin.Visible = bVisible;
          m_tbMin.Visible = bVisible;
          break;
        case EditorPosition.Maximum:
          m_lbMax.Visible = bVisible;
          m_tbMax.Visible = bVisible;
          break;
        case EditorPosition.Length:
          m_lbLength.Visible = bVisible;
          m_tbLength.Visible = bVisible;
          break;
        case EditorPosition.DescriptionAvailable:
          m_cbDesc.Visible = bVisible;
          break;
        case EditorPosition.DescriptionText:
          m_tbDesc.Visible = bVisible;
          break;
        case EditorPosition.TickMarks:
          m_gpTickMarks.Visible = bVisible;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Positions without a case, such as DisplayMode or DescriptionAvailable, are ignored; for
    /// label and text box pairs both are switched together.
    /// </summary>
    public void SetEnabled(EditorPosition editorPosition, bool bEnable)
    {
      switch (editorPosition)
      {
        case EditorPosition.Minimum:
          m_tbMin.Enabled = bEnable;
          m_lbMin.Enabled = bEnable;
          break;
        case EditorPosition.Maximum:
          m_tbMax.Enabled = bEnable;
          m_lbMax.Enabled = bEnable;
          break;
        case EditorPosition.Length:
          m_tbLength.Enabled = bEnable;
          m_lbLength.Enabled = bEnable;
          break;
        case EditorPosition.GridColor:
          m_GridColorSelectionControl.Enabled = bEnable;
          break;
        case EditorPosition.DescriptionText:
          m_tbDesc.Enabled = bEnable;
          break;
        case EditorPosition.TickMarks:
          // Disabling the group box also disables every control inside it, including the tick mark
          // distance, subdivisions and fixed spacing editors.
          m_gpTickMarks.Enabled = bEnable;
          break;
        case EditorPosition.FixedSpacing:
          m_cbFixedSpacing.Enabled = bEnable;
          break;
        case EditorPosition.TickMarkDistance:
          m_tbTickMarkDistance.Enabled = bEnable;
          m_lbTickMarkDistance.Enabled = bEnable;
          break;
        case EditorPosition.TickMarkSubdivisions:
          m_tbTickMarkSubdivisions.Enabled = bEnable;
          m_lbTickMarkSubdivisions.Enabled = bEnable;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// The ErrorProvider shows an icon beside the text box for a non-empty message and clears it
    /// for an empty one; the alignment is set to MiddleLeft on each call, over the value loaded
    /// from resources.
    /// </summary>
    public void ShowError(EditorPosition editorPosition, string stErrorMsg)
    {
      switch (editorPosition)
      {
        case EditorPosition.Minimum:
          m_errorProvider.SetError(m_tbMin, stErrorMsg);
          m_errorProvider.SetIconAlignment(m_tbMin, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.Maximum:
          m_errorProvider.SetError(m_tbMax, stErrorMsg);
          m_errorProvider.SetIconAlignment(m_tbMax, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.Length:
          m_errorProvider.SetError(m_tbLength, stErrorMsg);
          m_errorProvider.SetIconAlignment(m_tbLength, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.TickMarkDistance:
          m_errorProvider.SetError(m_tbTickMarkDistance, stErrorMsg);
          m_errorProvider.SetIconAlignment(m_tbTickMarkDistance, ErrorIconAlignment.MiddleLeft);
          break;
        case EditorPosition.TickMarkSubdivisions:
          m_errorProvider.SetError(m_tbTickMarkSubdivisions, stErrorMsg);
          m_errorProvider.SetIconAlignment(m_tbTickMarkSubdivisions, ErrorIconAlignment.MiddleLeft);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Writes all three buttons so that exactly one is checked when eAxisScaleMode matches one of
    /// them; the handlers raised by these writes are muted by the flag.
    /// </summary>
    public void ShowDisplayMode(EAxisScaleMode eAxisScaleMode)
    {
      // The finally block clears the flag even if a write throws, so later user edits are still
      // forwarded; the same pattern is used by every Show method below.
      _bFromController = true;
      try
      {
        m_rbAuto.Checked = eAxisScaleMode == EAxisScaleMode.Auto;
        m_rbFixed.Checked = EAxisScaleMode.Fixed == eAxisScaleMode;
        m_rbFixedLength.Checked = EAxisScaleMode.FixedLength == eAxisScaleMode;
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Setting Text raises TextChanged synchronously, which is why the flag has to be raised around
    /// the assignment.
    /// </summary>
    public void ShowMinimumValue(string stValue)
    {
      _bFromController = true;
      try
      {
        m_tbMin.Text = stValue;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowMaximumValue(string stValue)
    {
      _bFromController = true;
      try
      {
        m_tbMax.Text = stValue;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowRange(string stRange)
    {
      _bFromController = true;
      try
      {
        m_tbLength.Text = stRange;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowGrid(bool bGrid)
    {
      _bFromController = true;
      try
      {
        m_cbGrid.Checked = bGrid;
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Passes both the named color and the integer color to the selection control; a
    /// SelectedColorChanged raised by this is not forwarded.
    /// </summary>
    public void ShowGridColor(INamedStyleColor styleColor, Int32 iColor)
    {
      _bFromController = true;
      try
      {
        m_GridColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowDescription(bool bDescriptionAvailable)
    {
      _bFromController = true;
      try
      {
        m_cbDesc.Checked = bDescriptionAvailable;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowDescription(string stDescriptionText)
    {
      _bFromController = true;
      try
      {
        m_tbDesc.Text = stDescriptionText;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowFixedSpacing(bool bFixedSpacing)
    {
      _bFromController = true;
      try
      {
        m_cbFixedSpacing.Checked = bFixedSpacing;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowTickMarkDistance(string stDistance)
    {
      _bFromController = true;
      try
      {
        m_tbTickMarkDistance.Text = stDistance;
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowTickMarkSubdivisions(int iCountSubdivisions)
    {
      _bFromController = true;
      try
      {
        // The number is shown in its ToString form, for example 4 becomes "4"; user edits to this
        // box come back as raw text through TickMarkSubdivisionsChanged.
        m_tbTickMarkSubdivisions.Text = iCountSubdivisions.ToString();
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Replacing the list of style colors may change the selection and raise SelectedColorChanged,
    /// so it is guarded like the other writes.
    /// </summary>
    public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
    {
      _bFromController = true;
      try
      {
        m_GridColorSelectionControl.SetStyleColors(styleColors);
      }
      finally
      {
        _bFromController = false;
      }
    }

    public void ShowStyleFonts(ICollection<IVisualizationStyleEntry> styleFonts)
    {
      _bFromController = true;
      try
      {
        m_FontSelectionControl.SetStyleFonts(styleFonts);
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// When the font control has no picker the font is not shown and nothing is reported.
    /// </summary>
    public void ShowFont(INamedFontDescription font)
    {
      _bFromController = true;
      try
      {
        IFontPicker fontPicker = m_FontSelectionControl.FontPicker;
        if (fontPicker != null)
        {
          fontPicker.NamedFontSelection = font;
        }
      }
      finally
      {
        _bFromController = false;
      }
    }

    /// <summary>
    /// Writes only CueText, not Text, and is the one Show method without the _bFromController
    /// guard.
    /// </summary>
    public void ShowAxisDescriptionHint(string stHint)
    {
      m_tbDesc.CueText = stHint;
    }

    #endregion

    #region Private events

    /// <summary>
    /// Reads the picker's current named font and passes it on; if the picker is null the change is
    /// dropped.
    /// </summary>
    private void m_FontSelectionControl_SelectedFontChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        IFontPicker fontPicker = m_FontSelectionControl.FontPicker;
        if (fontPicker != null)
        {
          INamedFontDescription namedFont = fontPicker.NamedFontSelection;
          _axisSettingsControlViewListener.FontChanged(namedFont);
        }
      }
    }

    /// <summary>
    /// Sends the selection control's current named color, not anything carried by the event
    /// arguments.
    /// </summary>
    private void m_colorPickerGrid_SelectedColorChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        INamedStyleColor styleColor = m_GridColorSelectionControl.SelectedNamedColor;
        _axisSettingsControlViewListener.GridColorChanged(styleColor);
      }
    }

    private void m_cbGrid_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.GridChanged(m_cbGrid.Checked);
      }
    }

    private void m_cbDesc_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.DescriptionChanged(m_cbDesc.Checked);
      }
    }

    /// <summary>
    /// Fires on every keystroke, so the controller receives each intermediate text of the
    /// description.
    /// </summary>
    private void m_tbDesc_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.DescriptionChanged(m_tbDesc.Text);
      }
    }

    /// <summary>
    /// CheckedChanged fires for the button being cleared as well as the one being checked;
    /// forwarding only when Checked is true means one click yields a single DisplayModeChanged
    /// call.
    /// </summary>
    private void m_rbAuto_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        if (m_rbAuto.Checked) 
        {
          _axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.Auto);
        }
      }
    }

    private void m_rbFixedLength_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        if (m_rbFixedLength.Checked)
        {
          _axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.FixedLength);
        }
      }
    }

    private void m_rbFixed_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        if (m_rbFixed.Checked)
        {
          _axisSettingsControlViewListener.DisplayModeChanged(EAxisScaleMode.Fixed);
        }
      }
    }

    /// <summary>
    /// Both boxes' texts are sent so the controller can judge the pair; typing "1" into the minimum
    /// while the maximum shows "10" sends ("1", "10").
    /// </summary>
    private void m_tbMin_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.MinimumValueChanged(m_tbMin.Text, m_tbMax.Text);
      }
    }

    /// <summary>
    /// Sends the same pair in the same order, minimum first, as the minimum handler does.
    /// </summary>
    private void m_tbMax_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.MaximumValueChanged(m_tbMin.Text, m_tbMax.Text);
      }
    }

    /// <summary>
    /// The length text is forwarded unparsed; any check and error message are left to the
    /// controller.
    /// </summary>
    private void m_tbLength_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.LengthChanged(m_tbLength.Text);
      }
    }

    private void m_cbFixedSpacing_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.FixedSpacingChanged(m_cbFixedSpacing.Checked);
      }
    }

    private void m_tbTickMarkDistance_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.TickMarkDistanceChanged(m_tbTickMarkDistance.Text);
      }
    }

    /// <summary>
    /// The box is an IntegerTextBox built with AllowNegativeValues false, but its text is still
    /// forwarded raw, so an empty string can reach the controller.
    /// </summary>
    private void m_tbTickMarkSubdivisions_TextChanged(object sender, EventArgs e)
    {
      if (!_bFromController && _axisSettingsControlViewListener != null)
      {
        _axisSettingsControlViewListener.TickMarkSubdivisionsChanged(m_tbTickMarkSubdivisions.Text);
      }
    }
    #endregion // Private events

    #endregion // Public members

    #region Private methods

    /// <summary>
    /// components holds the ErrorProvider; the child controls are disposed by the base class
    /// through the Controls collection.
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
    /// Layout, texts and icon alignments come from the resource file for this type, and every
    /// handler above is attached here, with layout suspended until all controls are added.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisSettingsControl));
      this.m_gpMode = new System.Windows.Forms.GroupBox();
      this.m_rbAuto = new System.Windows.Forms.RadioButton();
      this.m_rbFixed = new System.Windows.Forms.RadioButton();
      this.m_rbFixedLength = new System.Windows.Forms.RadioButton();
      this.m_tbMax = new System.Windows.Forms.TextBox();
      this.m_tbMin = new System.Windows.Forms.TextBox();
      this.m_tbDesc = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
      this.m_tbLength = new System.Windows.Forms.TextBox();
      this.m_lbMax = new System.Windows.Forms.Label();
      this.m_lbMin = new System.Windows.Forms.Label();
      this.m_cbGrid = new System.Windows.Forms.CheckBox();
      this.m_cbDesc = new System.Windows.Forms.CheckBox();
      this.m_lbLength = new System.Windows.Forms.Label();
      this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.m_tbTickMarkDistance = new System.Windows.Forms.TextBox();
      this.m_gpTickMarks = new System.Windows.Forms.GroupBox();
      this.m_lbTickMarkSubdivisions = new System.Windows.Forms.Label();
      this.m_lbTickMarkDistance = new System.Windows.Forms.Label();
      this.m_cbFixedSpacing = new System.Windows.Forms.CheckBox();
      this.m_lbFont = new System.Windows.Forms.Label();
      this.m_FontSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleFontSelectionControl();
      this.m_GridColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
      this.m_tbTickMarkSubdivisions = new PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox();
      this.m_gpMode.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
      this.m_gpTickMarks.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_gpMode
      // 
      resources.ApplyResources(this.m_gpMode, "m_gpMode");
      this.m_gpMode.Controls.Add(this.m_rbAuto);
      this.m_gpMode.Controls.Add(this.m_rbFixed);
      this.m_gpMode.Controls.Add(this.m_rbFixedLength);
      this.m_gpMode.Name = "m_gpMode";
      this.m_gpMode.TabStop = false;
      // 
      // m_rbAuto
      // 
      resources.ApplyResources(this.m_rbAuto, "m_rbAuto");
      this.m_errorProvider.SetIconAlignment(this.m_rbAuto, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbAuto.IconAlignment"))));
      this.m_rbAuto.Name = "m_rbAuto";
      this.m_rbAuto.TabStop = true;
      this.m_rbAuto.UseVisualStyleBackColor = true;
      this.m_rbAuto.CheckedChanged += new System.EventHandler(this.m_rbAuto_CheckedChanged);
      // 
      // m_rbFixed
      // 
      resources.ApplyResources(this.m_rbFixed, "m_rbFixed");
      this.m_errorProvider.SetIconAlignment(this.m_rbFixed, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixed.IconAlignment"))));
      this.m_rbFixed.Name = "m_rbFixed";
      this.m_rbFixed.TabStop = true;
      this.m_rbFixed.UseVisualStyleBackColor = true;
      this.m_rbFixed.CheckedChanged += new System.EventHandler(this.m_rbFixed_CheckedChanged);
      // 
      // m_rbFixedLength
      // 
      resources.ApplyResources(this.m_rbFixedLength, "m_rbFixedLength");
      this.m_errorProvider.SetIconAlignment(this.m_rbFixedLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_rbFixedLength.IconAlignment"))));
      this.m_rbFixedLength.Name = "m_rbFixedLength";
      this.m_rbFixedLength.TabStop = true;
      this.m_rbFixedLength.UseVisualStyleBackColor = true;
      this.m_rbFixedLength.CheckedChanged += new System.EventHandler(this.m_rbFixedLength_CheckedChanged);
      // 
      // m_tbMax
      // 
      resources.ApplyResources(this.m_tbMax, "m_tbMax");
      this.m_errorProvider.SetIconAlignment(this.m_tbMax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMax.IconAlignment"))));
      this.m_tbMax.Name = "m_tbMax";
      this.m_tbMax.TextChanged += new System.EventHandler(this.m_tbMax_TextChanged);
      // 
      // m_tbMin
      // 
      resources.ApplyResources(this.m_tbMin, "m_tbMin");
      this.m_errorProvider.SetIconAlignment(this.m_tbMin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMin.IconAlignment"))));
      this.m_tbMin.Name = "m_tbMin";
      this.m_tbMin.TextChanged += new System.EventHandler(this.m_tbMin_TextChanged);
      // 
      // m_tbDesc
      // 
      resources.ApplyResources(this.m_tbDesc, "m_tbDesc");
      this.m_tbDesc.CueText = "";
      this.m_errorProvider.SetIconAlignment(this.m_tbDesc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbDesc.IconAlignment"))));
      this.m_tbDesc.Name = "m_tbDesc";
      this.m_tbDesc.ShowEvenIfFocused = true;
      this.m_tbDesc.TextChanged += new System.EventHandler(this.m_tbDesc_TextChanged);
      // 
      // m_tbLength
      // 
      resources.ApplyResources(this.m_tbLength, "m_tbLength");
      this.m_errorProvider.SetIconAlignment(this.m_tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbLength.IconAlignment"))));
      this.m_tbLength.Name = "m_tbLength";
      this.m_tbLength.TextChanged += new System.EventHandler(this.m_tbLength_TextChanged);
      // 
      // m_lbMax
      // 
      resources.ApplyResources(this.m_lbMax, "m_lbMax");
      this.m_lbMax.Name = "m_lbMax";
      // 
      // m_lbMin
      // 
      resources.ApplyResources(this.m_lbMin, "m_lbMin");
      this.m_lbMin.Name = "m_lbMin";
      // 
      // m_cbGrid
      // 
      resources.ApplyResources(this.m_cbGrid, "m_cbGrid");
      this.m_cbGrid.Name = "m_cbGrid";
      this.m_cbGrid.CheckedChanged += new System.EventHandler(this.m_cbGrid_CheckedChanged);
      // 
      // m_cbDesc
      // 
      resources.ApplyResources(this.m_cbDesc, "m_cbDesc");
      this.m_cbDesc.Name = "m_cbDesc";
      this.m_cbDesc.CheckedChanged += new System.EventHandler(this.m_cbDesc_CheckedChanged);
      // 
      // m_lbLength
      // 
      resources.ApplyResources(this.m_lbLength, "m_lbLength");
      this.m_lbLength.Name = "m_lbLength";
      // 
      // m_errorProvider
      // 
      this.m_errorProvider.ContainerControl = this;
      // 
      // m_tbTickMarkDistance
      // 
      resources.ApplyResources(this.m_tbTickMarkDistance, "m_tbTickMarkDistance");
      this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkDistance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkDistance.IconAlignment"))));
      this.m_tbTickMarkDistance.Name = "m_tbTickMarkDistance";
      this.m_tbTickMarkDistance.TextChanged += new System.EventHandler(this.m_tbTickMarkDistance_TextChanged);
      // 
      // m_gpTickMarks
      // 
      resources.ApplyResources(this.m_gpTickMarks, "m_gpTickMarks");
      this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkSubdivisions);
      this.m_gpTickMarks.Controls.Add(this.m_tbTickMarkDistance);
      this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkSubdivisions);
      this.m_gpTickMarks.Controls.Add(this.m_lbTickMarkDistance);
      this.m_gpTickMarks.Controls.Add(this.m_cbFixedSpacing);
      this.m_gpTickMarks.Name = "m_gpTickMarks";
      this.m_gpTickMarks.TabStop = false;
      // 
      // m_lbTickMarkSubdivisions
      // 
      resources.ApplyResources(this.m_lbTickMarkSubdivisions, "m_lbTickMarkSubdivisions");
      this.m_lbTickMarkSubdivisions.Name = "m_lbTickMarkSubdivisions";
      // 
      // m_lbTickMarkDistance
      // 
      resources.ApplyResources(this.m_lbTickMarkDistance, "m_lbTickMarkDistance");
      this.m_lbTickMarkDistance.Name = "m_lbTickMarkDistance";
      // 
      // m_cbFixedSpacing
      // 
      resources.ApplyResources(this.m_cbFixedSpacing, "m_cbFixedSpacing");
      this.m_cbFixedSpacing.Name = "m_cbFixedSpacing";
      this.m_cbFixedSpacing.UseVisualStyleBackColor = true;
      this.m_cbFixedSpacing.CheckedChanged += new System.EventHandler(this.m_cbFixedSpacing_CheckedChanged);
      // 
      // m_lbFont
      // 
      resources.ApplyResources(this.m_lbFont, "m_lbFont");
      this.m_lbFont.Name = "m_lbFont";
      // 
      // m_FontSelectionControl
      // 
      resources.ApplyResources(this.m_FontSelectionControl, "m_FontSelectionControl");
      this.m_FontSelectionControl.Name = "m_FontSelectionControl";
      this.m_FontSelectionControl.SelectedFontChanged += new System.EventHandler(this.m_FontSelectionControl_SelectedFontChanged);
      // 
      // m_GridColorSelectionControl
      // 
      resources.ApplyResources(this.m_GridColorSelectionControl, "m_GridColorSelectionControl");
      this.m_GridColorSelectionControl.Name = "m_GridColorSelectionControl";
      this.m_GridColorSelectionControl.SelectedColorChanged += new System.EventHandler(this.m_colorPickerGrid_SelectedColorChanged);
      // 
      // m_tbTickMarkSubdivisions
      // 
      this.m_tbTickMarkSubdivisions.AllowNegativeValues = false;
      resources.ApplyResources(this.m_tbTickMarkSubdivisions, "m_tbTickMarkSubdivisions");
      this.m_errorProvider.SetIconAlignment(this.m_tbTickMarkSubdivisions, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbTickMarkSubdivisions.IconAlignment"))));
      this.m_tbTickMarkSubdivisions.Name = "m_tbTickMarkSubdivisions";
      this.m_tbTickMarkSubdivisions.TextChanged += new System.EventHandler(this.m_tbTickMarkSubdivisions_TextChanged);
      // 
      // AxisSettingsControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.m_FontSelectionControl);
      this.Controls.Add(this.m_lbFont);
      this.Controls.Add(this.m_GridColorSelectionControl);
      this.Controls.Add(this.m_gpTickMarks);
      this.Controls.Add(this.m_gpMode);
      this.Controls.Add(this.m_tbMax);
      this.Controls.Add(this.m_tbMin);
      this.Controls.Add(this.m_tbDesc);
      this.Controls.Add(this.m_tbLength);
      this.Controls.Add(this.m_lbMax);
      this.Controls.Add(this.m_lbMin);
      this.Controls.Add(this.m_cbGrid);
      this.Controls.Add(this.m_cbDesc);
      this.Controls.Add(this.m_lbLength);
      resources.ApplyResources(this, "$this");
      this.MinimumSize = new System.Drawing.Size(343, 326);
      this.Name = "AxisSettingsControl";
      this.m_gpMode.ResumeLayout(false);
      this.m_gpMode.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
      this.m_gpTickMarks.ResumeLayout(false);
      this.m_gpTickMarks.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Private methods

    #region Members

    #region Private variables
    
    /// <summary>
    /// Container that owns the ErrorProvider created in InitializeComponent and is disposed in
    /// Dispose.
    /// </summary>
    private IContainer components = null;
    private List<Control> m_errorCtrls;
    #endregion // Private variables

    #region Designer Controls

    /// <summary>
    /// Controls created and laid out by InitializeComponent; the Show, Set and ShowError methods
    /// and the event handlers reach them through these fields.
    /// </summary>
    private GroupBox m_gpTickMarks;
    private PELTELOR.ElreVia.VisualElem.Trace.Common.IntegerTextBox m_tbTickMarkSubdivisions;
    private TextBox m_tbTickMarkDistance;
    private Label m_lbTickMarkSubdivisions;
    private Label m_lbTickMarkDistance;
    private CheckBox m_cbFixedSpacing;
    private StyleColorSelectionControl m_GridColorSelectionControl;
    private StyleFontSelectionControl m_FontSelectionControl;
    private Label m_lbFont;
    private GroupBox m_gpMode;
    private RadioButton m_rbAuto;
    private RadioButton m_rbFixed;
    private RadioButton m_rbFixedLength;
    private TextBox m_tbMax;
    private TextBox m_tbMin;
    private TextBoxCue m_tbDesc;
    private TextBox m_tbLength;
    private Label m_lbMax;
    private Label m_lbMin;
    private CheckBox m_cbGrid;
    private CheckBox m_cbDesc;
    private Label m_lbLength;
    private ErrorProvider m_errorProvider;
    #endregion // Designer Controls

    #endregion // Members
  }
}
