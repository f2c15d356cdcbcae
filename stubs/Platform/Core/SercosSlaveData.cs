// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SercosSlaveData
    {
        public SercosSlaveData()
        {
        }
        public uint uiTopologicalAddress { get; set; }

        public uint uiSercosAddress { get; set; }

        public string stDeviceName { get; set; }
    }
}
