// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class BuiltInSubmoduleItemT : PELTELOR.ElreVia.ProfinetIO.GSDML.SubmoduleItemBaseT
    {
        public PELTELOR.ElreVia.Core.Components.SubmoduleItemBaseTIOData IOData { get; set; }

        public string ID { get; set; }

        public bool PROFIsafeSupported { get; set; }
        public string FixedInSubslots { get; set; }
    }
}
