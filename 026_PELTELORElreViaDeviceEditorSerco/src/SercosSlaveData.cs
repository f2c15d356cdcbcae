/*
 * Holds one Sercos slave's topological address, Sercos address and device name as freely settable
 * properties.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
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
