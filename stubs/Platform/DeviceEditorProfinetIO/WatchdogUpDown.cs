// Stand-in for the PROFINET device editor's watchdog control (declared from what its callers
// use): an up/down box of the watchdog factor of a slave, kept in the slave model's watchdog
// interval.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfinetIO
{
    public class WatchdogUpDown : NumericUpDown
    {
        ISlaveParamters _slaveModel;

        public WatchdogUpDown()
        {
            Minimum = 1;
            Maximum = ushort.MaxValue;
        }

        /// <summary>The factor shown before a slave model is set.</summary>
        public int WatchdogFactor { get; set; }

        /// <summary>The slave whose watchdog interval the box shows and edits.</summary>
        public ISlaveParamters SlaveModel
        {
            get { return _slaveModel; }
            set
            {
                _slaveModel = value;
                if (value != null)
                    Value = Math.Max(Minimum, Math.Min(Maximum, value.WatchdogInterval));
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            if (_slaveModel != null)
                _slaveModel.WatchdogInterval = (ushort)Value;
            base.OnValueChanged(e);
        }
    }
}
