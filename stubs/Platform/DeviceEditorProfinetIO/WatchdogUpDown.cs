// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfinetIO
{
    public class WatchdogUpDown : Control
    {
        public WatchdogUpDown()
        {
        }
        public int WatchdogFactor { get; set; }

        public decimal Value { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public ISlaveParamters SlaveModel { get; set; }
    }
}
