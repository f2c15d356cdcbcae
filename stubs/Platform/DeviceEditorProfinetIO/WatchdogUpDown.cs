// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorProfinetIO
{
    public class WatchdogUpDown : System.Windows.Forms.Control
    {
        public WatchdogUpDown()
        {
        }
        public int WatchdogFactor { get; set; }

        public decimal Value { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public PELTELOR.ElreVia.DeviceObject.ISlaveParamters SlaveModel { get; set; }
    }
}
