// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SyncManagerSettings
    {
        public SyncManagerSettings()
        {
        }
        public bool DefaultSizeSpecified { get; set; }

        public int DefaultSize { get; set; }

        public bool Virtual { get; set; }

        public bool VirtualSpecified { get; set; }

        public byte ControlByte { get; set; }

        public int StartAddress { get; set; }

        public int[] Pdo { get; set; }

        public bool Enable { get; set; }

        public object Type { get; set; }
    }
}
