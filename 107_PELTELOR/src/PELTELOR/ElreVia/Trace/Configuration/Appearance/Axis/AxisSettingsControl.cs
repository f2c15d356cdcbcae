/*
 * A WinForms view for editing one chart axis: scale mode, minimum, maximum, length, grid and grid
 * color, description, tick marks and font. It is wired to a controller in both directions. The
 * controller pushes state in through the model-listener methods (the Show methods, SetVisible,
 * SetEnabled, ShowError), and user edits go out through the view listener stored by the Controller
 * setter. While a Show method writes into a control, the shared flag _bFromController is raised,
 * so the change events that the write triggers are not reported back as user edits. The Controller
 * must be assigned before the Reset, Use-as-default and Preview controls are clicked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance.Axis
{
    internal sealed partial class AxisSettingsControl : UserControl, IAxisSettingsControlModelListener
    {
        /// <summary>
        /// Creates m_errorCtrls before InitializeComponent. The font-change handler is attached
        /// here rather than in the designer code, so it is hooked up only after the font control
        /// exists.
        /// </summary>
        public AxisSettingsControl()
        {
            m_errorCtrls = new List<Control>();
            InitializeComponent();
            
            m_FontSelectionControl.SelectedFontChanged += new EventHandler(m_FontSelectionControl_SelectedFontChanged);
        }

        /// <summary>
        /// The controller that receives user edits. It stays null until Controller is set. The
        /// change handlers check it for null, but the button and link handlers do not.
        /// </summary>
        IAxisSettingsControlViewListener _axisSettingsControlViewListener = null;

        /// <summary>
        /// Set to true only for the duration of a Show method. Each Show method resets it in a
        /// finally block, so an exception thrown while setting a control cannot leave user edits
        /// muted.
        /// </summary>
        bool _bFromController = false;

        /// <summary>
        /// This property is write-only, because the view only needs to call the listener and never
        /// hands it back.
        /// </summary>
        internal IAxisSettingsControlViewListener Controller
        {
            set { _axisSettingsControlViewListener = value; }
        }



        #region "INTERFACE: IAxisSettingsControlModelListener"

        /// <summary>
        /// Only some positions have an effect; values not matched by the switch, such as
        /// FixedSpacing, are ignored. GridColor is accepted but changes nothing.
        /// </summary>
        public void SetVisible(EditorPosition editorPosition, bool bVisible)
        {
            switch (editorPosition)
            {
                case EditorPosition.DisplayMode:
                    // DisplayMode can only hide the mode group. Passing true does nothing, so once
                    // hidden the group cannot be shown again through this method.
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
                        // Moves the Fixed button into the slot the hidden FixedLength button
                        // occupied, so no gap is left. Showing FixedLength again later does not
                        // move Fixed back, so the two buttons would then overlap.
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

                case EditorPosition.GridColor:
                    break;
            }
        }

        /// <summary>
        /// Each text box is toggled together with its label. DescriptionAvailable is accepted
        /// without any effect, and DisplayMode and FixedLength are not handled at all.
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

                case EditorPosition.DescriptionAvailable:
                    break;

                case EditorPosition.DescriptionText:
                    m_tbDesc.Enabled = bEnable;
                    break;

                case EditorPosition.TickMarks:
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
            }
        }

        /// <summary>
        /// Attaches the message to the matching text box and forces the icon to MiddleLeft,
        /// replacing the alignment loaded from resources. By ErrorProvider's rules, an empty
        /// message clears the icon. Positions outside the five handled cases are ignored.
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
            }
        }

        /// <summary>
        /// All three buttons are assigned, so exactly one ends up checked for a known mode. For
        /// example, Fixed gives Auto false, Fixed true and FixedLength false. The raised flag keeps
        /// the resulting CheckedChanged events from being sent back as DisplayModeChanged.
        /// </summary>
        public void ShowDisplayMode(ElreVia.TraceObject.EAxisScaleMode eAxisScaleMode)
        {
            _bFromController = true;
            try
            {
                m_rbAuto.Checked = ElreVia.TraceObject.EAxisScaleMode.Auto == eAxisScaleMode;
                m_rbFixed.Checked = ElreVia.TraceObject.EAxisScaleMode.Fixed == eAxisScaleMode;
                m_rbFixedLength.Checked = ElreVia.TraceObject.EAxisScaleMode.FixedLength == eAxisScaleMode;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Setting Text raises TextChanged synchronously. Without the flag, m_tbMin_TextChanged
        /// would send the controller's own value back to it as a user edit. The same try/finally
        /// pattern is used by every Show method below.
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

        public void ShowGridColor(Color color)
        {
            _bFromController = true;
            try
            {
                // Goes through SetSelectedColor, and the flag suppresses any SelectedColorChanged
                // this raises, so GridColorChanged is not echoed.
                m_GridColorSelectionControl.SetSelectedColor(color);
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

        /// <summary>
        /// This overload takes the description text. The bool overload above only sets whether a
        /// description is shown.
        /// </summary>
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
                // The int is turned into text for the IntegerTextBox. The resulting TextChanged is
                // suppressed by the flag.
                m_tbTickMarkSubdivisions.Text = iCountSubdivisions.ToString();
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowFont(Font font)
        {
            _bFromController = true;
            try
            {
                m_FontSelectionControl.SelectedFont = font;
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// Changes only the cue hint of the description box, not its Text, so this method does not
        /// raise the flag.
        /// </summary>
        public void ShowAxisDescriptionHint(string stHint)
        {
            m_tbDesc.CueText = stHint;
        }
        
        #endregion



        #region "Event handling"

        /// <summary>
        /// Every change handler below follows the same pattern: it forwards the edit only when the
        /// change did not come from a Show method and a listener is set.
        /// </summary>
        private void m_FontSelectionControl_SelectedFontChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                _axisSettingsControlViewListener.FontChanged(m_FontSelectionControl.SelectedFont);
            }
        }

        private void m_colorPickerGrid_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                Color color = m_GridColorSelectionControl.SelectedColor;
                _axisSettingsControlViewListener.GridColorChanged(color);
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
        /// Forwards the typed text on every keystroke through the string overload of
        /// DescriptionChanged. The checkbox handler above uses the bool overload.
        /// </summary>
        private void m_tbDesc_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                _axisSettingsControlViewListener.DescriptionChanged(m_tbDesc.Text);
            }
        }

        /// <summary>
        /// Switching radio buttons raises CheckedChanged on both the button being cleared and the
        /// one being set. The Checked test means only the newly checked button reports. For
        /// example, going from Auto to Fixed skips Auto's event and sends Fixed once.
        /// </summary>
        private void m_rbAuto_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null &&
                m_rbAuto.Checked)
            {
                _axisSettingsControlViewListener.DisplayModeChanged(ElreVia.TraceObject.EAxisScaleMode.Auto);
            }
        }

        private void m_rbFixedLength_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null &&
                m_rbFixedLength.Checked)
            {
                _axisSettingsControlViewListener.DisplayModeChanged(ElreVia.TraceObject.EAxisScaleMode.FixedLength);
            }
        }

        private void m_rbFixed_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null &&
                m_rbFixed.Checked)
            {
                _axisSettingsControlViewListener.DisplayModeChanged(ElreVia.TraceObject.EAxisScaleMode.Fixed);
            }
        }

        /// <summary>
        /// Sends both the minimum and maximum texts, so the listener can judge the pair together,
        /// such as minimum "10" against maximum "5". The maximum handler below sends the same pair.
        /// </summary>
        private void m_tbMin_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                _axisSettingsControlViewListener.MinimumValueChanged(m_tbMin.Text, m_tbMax.Text);
            }
        }

        private void m_tbMax_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                _axisSettingsControlViewListener.MaximumValueChanged(m_tbMin.Text, m_tbMax.Text);
            }
        }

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
        /// Passes the raw text rather than a parsed number, so the listener does the parsing and
        /// reports problems through ShowError with TickMarkSubdivisions. The AllowNegativeValues =
        /// false setting on the box does not stop it from being empty.
        /// </summary>
        private void m_tbTickMarkSubdivisions_TextChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _axisSettingsControlViewListener != null)
            {
                _axisSettingsControlViewListener.TickMarkSubdivisionsChanged(m_tbTickMarkSubdivisions.Text);
            }
        }

        /// <summary>
        /// Unlike the change handlers, this calls the listener without a null check or the flag
        /// test. It depends on Controller having been set, and the same holds for the next two
        /// handlers.
        /// </summary>
        void _buttonReset_Click(object sender, EventArgs e)
        {
            _axisSettingsControlViewListener.Reset();
        }

        void _btUseAsDefault_Click(object sender, EventArgs e)
        {
            _axisSettingsControlViewListener.UseAsDefault();
        }

        /// <summary>
        /// Asks the listener for a preview; it passes nothing from the link event arguments.
        /// </summary>
        void _linkPreview_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _axisSettingsControlViewListener.Preview();
        }
        #endregion



        

    }
}
