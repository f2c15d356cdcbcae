// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class SubmoduleItemT : SubmoduleItemBaseT
    {
        public string ID { get; set; }

        public bool PROFIsafeSupported { get; set; }

        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public ModuleInfoT ModuleInfo { get; set; }
    }
}
