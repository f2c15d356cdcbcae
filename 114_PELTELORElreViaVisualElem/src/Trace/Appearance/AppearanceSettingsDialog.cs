/*
 * Acts as the view of the trace appearance editor, while AppearanceSettingsDialogController holds
 * the logic and edits a working copy of the packet. The axis list _cmbAxes and _axisControls are
 * kept parallel. Index 0 is the time axis, index 1 the common Y axis, and additional Y axes are
 * appended from index 2. Choosing an item shows only that axis control and tells the controller
 * which axis is active. The controller pushes state back through the model-listener methods.
 * _bFromController stops a write from the controller from being echoed back as a user change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// The dialog of a trace packet's appearance: the settings of the time axis, the common Y axis
    /// and the additional Y axes (one axis control shown at a time, chosen in the axis list), the
    /// diagram background and a preview. Its controller edits a working copy; OK saves it into the
    /// packet.
    /// </summary>
    internal sealed class AppearanceSettingsDialog : Form, IAppearanceSettingsDialogModelListener
    {
        /// <summary>
        /// Key under which DialogHelper restores and stores this dialog's size and position between
        /// openings.
        /// </summary>
        private static readonly Guid DIALOG_ID = new Guid("{3B1F4E52-7C1A-4C7E-9A0D-2B6E61C0A8F4}");

        private readonly ITraceMgrPacket _traceMgrPacket;
        private readonly ulong? _ulTaskCycleTimeMicros;
        private readonly int _iProjectHandle;
        private readonly Guid _gdVisualization;
        private readonly ETraceMgrPacketConsumer _eConsumer;
        private readonly IAppearanceSettingsDialogViewListener _controller;
        /// <summary>
        /// Same order and count as the items of _cmbAxes. An index into one is valid for the other,
        /// and every add and remove touches both.
        /// </summary>
        private readonly List<AxisSettingsControl> _axisControls = new List<AxisSettingsControl>();
        private ICollection<IVisualizationStyleEntry> _styleColors;
        private bool _bFromController;

        private ComboBox _cmbAxes;
        private Panel _panelAxis;
        private ComboBox _cmbBackground;
        private Button _btBackColor;
        private Button _btAddYAxis;
        private Button _btDeleteYAxis;
        private Button _btReset;
        private Button _btUseAsDefault;
        private Button _btOK;
        private Button _btCancel;
        private FPlotControl _preview;
        private ErrorProvider _errorProvider;

        internal AppearanceSettingsDialog(ITraceMgrPacket traceMgrPacket, ulong? ulTaskCycleTimeMicros, int iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer)
        {
            _traceMgrPacket = traceMgrPacket;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
            _iProjectHandle = iProjectHandle;
            _gdVisualization = gdVisualization;
            _eConsumer = eConsumer;
            InitializeComponent();
            // The time axis and the Y axis must be created before the controller, because its
            // constructor takes their controllers.
            AxisSettingsControl xAxis = CreateAxisControl(Strings.TimeAxis_Text);
            AxisSettingsControl yAxis = CreateAxisControl(Strings.YAxis_Text);
            _controller = new AppearanceSettingsDialogController(this, traceMgrPacket, xAxis.Controller, yAxis.Controller, iProjectHandle, gdVisualization, eConsumer);
            _controller.Initialize();
            // Selecting index 0 after Initialize raises SelectedIndexChanged, which shows the time
            // axis control and reports axis 0 to the controller.
            _cmbAxes.SelectedIndex = 0;
        }

        /// <summary>
        /// The packet with the edited appearance (after OK).
        /// </summary>
        internal ITraceMgrPacket ModifiedPacket
        {
            // Delegates to the controller; the packet reflects the edits once OK has run
            // SaveChanges.
            get { return _controller.GetModifiedPackage(); }
        }

        /// <summary>
        /// The state is stored after the dialog closes, whether it closed with OK or Cancel.
        /// </summary>
        internal DialogResult ShowDialogAndStorePosition(IWin32Window owner)
        {
            DialogHelper.RestoreStateWithPosition(this, DIALOG_ID);
            DialogResult result = ShowDialog(owner);
            DialogHelper.StoreState(this, DIALOG_ID);
            return result;
        }

        private void InitializeComponent()
        {
            _errorProvider = new ErrorProvider();
            _errorProvider.ContainerControl = this;
            _cmbAxes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(12, 12, 220, 21) };
            _cmbAxes.SelectedIndexChanged += delegate { OnAxisSelected(); };
            _btAddYAxis = new Button { Text = Strings.AddYAxis_Text, Bounds = new Rectangle(240, 11, 90, 23) };
            _btAddYAxis.Click += delegate { _controller.AddAdditionalYAxis(); };
            _btDeleteYAxis = new Button { Text = Strings.DeleteYAxis_Text, Bounds = new Rectangle(336, 11, 90, 23), Enabled = false };
            _btDeleteYAxis.Click += delegate { _controller.DeleteAdditionalYAxis(); _cmbAxes.SelectedIndex = 1; };
            _panelAxis = new Panel { Bounds = new Rectangle(12, 40, 420, 300), AutoScroll = true };
            _cmbBackground = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(12, 350, 220, 21) };
            _cmbBackground.Items.Add(EDiagramBackground.DRAW);
            _cmbBackground.Items.Add(EDiagramBackground.DO_NOT_DRAW);
            _cmbBackground.SelectedIndexChanged += delegate
            {
                if (!_bFromController && _cmbBackground.SelectedItem != null)
                    _controller.DiagramBackgroundChanged((EDiagramBackground)_cmbBackground.SelectedItem);
            };
            _btBackColor = new Button { Text = Strings.BackColor_Text, Bounds = new Rectangle(240, 349, 90, 23) };
            _btBackColor.Click += delegate { ChooseBackColor(); };
            _preview = new FPlotControl { Bounds = new Rectangle(440, 12, 320, 360), BackColor = Color.White };
            _btReset = new Button { Text = Strings.Reset_Text, Bounds = new Rectangle(12, 390, 90, 23) };
            _btReset.Click += delegate { _controller.Reset(); };
            _btUseAsDefault = new Button { Text = Strings.UseAsDefault_Text, Bounds = new Rectangle(108, 390, 110, 23) };
            _btUseAsDefault.Click += delegate { _controller.UseAsDefault(); };
            _btOK = new Button { Text = "OK", Bounds = new Rectangle(604, 390, 75, 23), DialogResult = DialogResult.OK };
            _btOK.Click += delegate { _controller.SaveChanges(); };
            _btCancel = new Button { Text = Strings.Cancel_Text, Bounds = new Rectangle(685, 390, 75, 23), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { _cmbAxes, _btAddYAxis, _btDeleteYAxis, _panelAxis, _cmbBackground, _btBackColor, _preview, _btReset, _btUseAsDefault, _btOK, _btCancel });
            AcceptButton = _btOK;
            CancelButton = _btCancel;
            ClientSize = new Size(772, 425);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Strings.AppearanceSettings_Title;
        }

        /// <summary>
        /// An axis control over this dialog's packet, listed under the given text and kept hidden
        /// until it is selected.
        /// </summary>
        private AxisSettingsControl CreateAxisControl(string stText)
        {
            // Every axis control works on the same packet and context as the dialog. Adding it to
            // the panel, the list and the combo box in one step keeps their indices aligned.
            AxisSettingsControl control = new AxisSettingsControl(_traceMgrPacket, _ulTaskCycleTimeMicros, _iProjectHandle, _gdVisualization, _eConsumer);
            control.Visible = false;
            _panelAxis.Controls.Add(control);
            _axisControls.Add(control);
            _cmbAxes.Items.Add(stText);
            return control;
        }

        /// <summary>
        /// Only the selected control is visible. An index of -1 hides all of them and the
        /// controller is not told.
        /// </summary>
        private void OnAxisSelected()
        {
            int iSelected = _cmbAxes.SelectedIndex;
            for (int i = 0; i < _axisControls.Count; ++i)
                _axisControls[i].Visible = i == iSelected;
            if (iSelected >= 0)
                _controller.AxisConfigurationSelected(iSelected);
        }

        /// <summary>
        /// The color dialog starts from the button's current color. Cancel changes nothing, and OK
        /// passes the color to the controller with no style name; the controller shows the color
        /// back through ShowBackColor.
        /// </summary>
        private void ChooseBackColor()
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = _btBackColor.BackColor;
                if (DialogResult.OK == dialog.ShowDialog(this))
                    _controller.BackColorChanged(new NamedStyleColor(dialog.Color, null));
            }
        }

        #region IAppearanceSettingsDialogModelListener

        /// <summary>
        /// Positions not listed here are ignored.
        /// </summary>
        public void SetEnabled(EditorPosition editorPosition, bool bEnable)
        {
            switch (editorPosition)
            {
                case EditorPosition.Ok: _btOK.Enabled = bEnable; break;
                case EditorPosition.BackColor: _btBackColor.Enabled = bEnable; break;
                case EditorPosition.AddYAxis: _btAddYAxis.Enabled = bEnable; break;
                case EditorPosition.DeleteYAxis: _btDeleteYAxis.Enabled = bEnable; break;
            }
        }

        public void ShowError(EditorPosition editorPosition, string stErrorMsg)
        {
            // Errors for the back color are attached to its button, and every other position is
            // attached to the OK button. A null message becomes an empty string, which clears the
            // error.
            Control control = EditorPosition.BackColor == editorPosition ? _btBackColor : _btOK;
            _errorProvider.SetError(control, stErrorMsg ?? string.Empty);
        }

        public void ShowDiagramBackground(EDiagramBackground eDiagramBackground)
        {
            _bFromController = true;
            try
            {
                _cmbBackground.SelectedItem = eDiagramBackground;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// A style color takes precedence, and only without one is the raw ARGB value used.
        /// Example: a null style color with iColor 0xFF0000FF gives opaque blue.
        /// </summary>
        public void ShowBackColor(INamedStyleColor styleColor, int iColor)
        {
            _btBackColor.BackColor = styleColor != null ? styleColor.OriginalColor : Color.FromArgb(iColor);
        }

        public void UpdatePreview(IAxisScaler scaler, PlotDiagramConfig diagramConfig, PlotAxisConfig xAxisConfig, PlotAxisConfig yAxisConfig)
        {
            // BeginUpdate and EndUpdate group all configuration changes into one redraw.
            _preview.BeginUpdate();
            _preview.SetCommonXAxisConfig(xAxisConfig);
            // The preview holds a single diagram, which is added on the first call only; later
            // calls reconfigure it.
            if (0 == _preview.NumDiagrams)
                _preview.AddDiagram(yAxisConfig, diagramConfig);
            _preview.SetCommonYAxisConfig(yAxisConfig);
            _preview.SetCommonDiagramConfig(diagramConfig);
            _preview.ChangeScaler(scaler);
            _preview.EndUpdate();
        }

        public void ShowStyleColors(ICollection<IVisualizationStyleEntry> styleColors)
        {
            _styleColors = styleColors;
        }

        /// <summary>
        /// The new control is appended at the end of both lists under the default Y-axis text. Its
        /// listener is returned so the controller can drive it.
        /// </summary>
        public IAxisSettingsControlViewListener AddAdditionalYAxis()
        {
            return CreateAxisControl(Strings.YAxis_Text).Controller;
        }

        public void DeleteAdditionalYAxis(int iWhichAdditionalYAxis)
        {
            // the time axis and the common Y axis come first
            int iIndex = iWhichAdditionalYAxis + 2;
            // Example: additional Y axis 0 is at index 2. It is removed from the list, the panel
            // and the combo box and then disposed. The Delete button's handler then selects index
            // 1, the common Y axis.
            AxisSettingsControl control = _axisControls[iIndex];
            _axisControls.RemoveAt(iIndex);
            _panelAxis.Controls.Remove(control);
            control.Dispose();
            _cmbAxes.Items.RemoveAt(iIndex);
        }

        public void ShowYAxisDescription(int iWhichYAxis, string stDescription)
        {
            // Y-axis numbers start at the common Y axis, so 0 maps to index 1 and 1 to index 2,
            // the first additional axis. An index past the list is ignored, and an empty
            // description falls back to the default Y-axis text.
            int iIndex = iWhichYAxis + 1;
            if (iIndex < _cmbAxes.Items.Count)
                _cmbAxes.Items[iIndex] = string.IsNullOrEmpty(stDescription) ? Strings.YAxis_Text : stDescription;
        }

        #endregion
    }
}
