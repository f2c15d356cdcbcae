/*
 * Acts as the view of the trace advanced-settings editor, while AdvancedSettingsDialogController
 * holds the logic. A user edit in the cycle-step combo box goes to CycleStepChanged, and the
 * controller answers through the Show methods, which refresh the combo box and the result labels.
 * OK calls SaveChanges and then closes through its DialogResult. Cancel closes without calling the
 * controller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    /// <summary>
    /// The advanced settings of a trace packet: every how many task cycles a sample is recorded,
    /// with the buffer size, the buffer duration, the time between samples and the time axis range
    /// that follow from it. Its controller edits a working copy; OK saves it into the packet.
    /// </summary>
    internal sealed class AdvancedSettingsDialog : Form, IAdvancedSettingsDialogModelListener
    {
        private readonly IAdvancedSettingsDialogViewListener _advancedSettingsDialogViewListener;
        /// <summary>
        /// Set while the controller writes to the combo box. Writing to the combo box raises
        /// SelectedIndexChanged and TextChanged, and without this flag those events would send the
        /// controller's own value back to it.
        /// </summary>
        private bool _bFromController;
        /// <summary>
        /// Its items are boxed uint values added by ShowCycleSteps, which the selection handler
        /// unboxes with (uint). Typed text is parsed as UInt64 instead, and text that does not
        /// parse is ignored.
        /// </summary>
        private ComboBox _cmbEveryNth;
        private Label _lbBufferSize;
        private Label _lbBufferDuration;
        private Label _lbTimeBetweenSamples;
        private Label _lbTimeAxisRange;
        private Button _btOK;
        private Button _btCancel;

        public AdvancedSettingsDialog(ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket)
        {
            InitializeComponent();
            // Created after InitializeComponent because Initialize calls back into the Show
            // methods, which write to the controls.
            _advancedSettingsDialogViewListener = new AdvancedSettingsDialogController(this, ulTaskCycleTimeMicros, traceMgrPacket);
            _advancedSettingsDialogViewListener.Initialize();
        }

        private void InitializeComponent()
        {
            Label lbEveryNth = new Label { Text = Strings.RecordEveryNthCycle_Text, Bounds = new Rectangle(12, 15, 160, 20) };
            _cmbEveryNth = new ComboBox { Bounds = new Rectangle(180, 12, 100, 21) };
            _cmbEveryNth.SelectedIndexChanged += delegate
            {
                if (!_bFromController && _cmbEveryNth.SelectedItem != null)
                    _advancedSettingsDialogViewListener.CycleStepChanged((uint)_cmbEveryNth.SelectedItem);
            };
            _cmbEveryNth.TextChanged += delegate
            {
                ulong ulValue;
                if (!_bFromController && UInt64.TryParse(_cmbEveryNth.Text, out ulValue))
                    _advancedSettingsDialogViewListener.CycleStepChanged(ulValue);
            };
            _lbBufferSize = new Label { Bounds = new Rectangle(12, 45, 370, 20) };
            _lbBufferDuration = new Label { Bounds = new Rectangle(12, 70, 370, 20) };
            _lbTimeBetweenSamples = new Label { Bounds = new Rectangle(12, 95, 370, 20) };
            _lbTimeAxisRange = new Label { Bounds = new Rectangle(12, 120, 370, 40) };
            _btOK = new Button { Text = "OK", Bounds = new Rectangle(226, 170, 75, 23), DialogResult = DialogResult.OK };
            _btOK.Click += delegate { _advancedSettingsDialogViewListener.SaveChanges(); };
            _btCancel = new Button { Text = Strings.Cancel_Text, Bounds = new Rectangle(307, 170, 75, 23), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lbEveryNth, _cmbEveryNth, _lbBufferSize, _lbBufferDuration, _lbTimeBetweenSamples, _lbTimeAxisRange, _btOK, _btCancel });
            AcceptButton = _btOK;
            CancelButton = _btCancel;
            ClientSize = new Size(394, 205);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Text = Strings.AdvancedSettings_Title;
        }

        /// <summary>
        /// Clearing and refilling the list can change the selection and the text, so this is
        /// guarded like ShowCycleStep.
        /// </summary>
        public void ShowCycleSteps(uint[] uiCycleSteps)
        {
            _bFromController = true;
            try
            {
                _cmbEveryNth.Items.Clear();
                foreach (uint uiCycleStep in uiCycleSteps)
                    _cmbEveryNth.Items.Add(uiCycleStep);
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowCycleStep(uint uiCycleStep)
        {
            _bFromController = true;
            try
            {
                // IndexOf compares boxed values, and the items are uint, so the lookup only
                // matches because the argument is also uint. Example: with items 1, 2 and 4, a
                // step of 4 selects index 2, while a step of 3 is not found and is shown as the
                // text "3".
                int iIndex = _cmbEveryNth.Items.IndexOf(uiCycleStep);
                if (iIndex >= 0)
                    _cmbEveryNth.SelectedIndex = iIndex;
                else
                    _cmbEveryNth.Text = uiCycleStep.ToString();
            }
            finally
            {
                _bFromController = false;
            }
        }

        /// <summary>
        /// These label setters need no guard, because labels raise no event back to the controller.
        /// </summary>
        public void ShowBufferSize(uint uiBufferSize)
        {
            _lbBufferSize.Text = string.Format("{0}: {1}", Strings.BufferSize_Text, uiBufferSize);
        }

        public void ShowBufferDuration(string stDuration)
        {
            _lbBufferDuration.Text = string.Format("{0}: {1}", Strings.BufferDuration_Text, stDuration);
        }

        public void ShowTimeBetweenSamples(string stDuration)
        {
            _lbTimeBetweenSamples.Text = string.Format("{0}: {1}", Strings.TimeBetweenSamples_Text, stDuration);
        }

        public void ShowTimeAxisRangeDescription(string stDescription)
        {
            _lbTimeAxisRange.Text = stDescription;
        }
    }
}
