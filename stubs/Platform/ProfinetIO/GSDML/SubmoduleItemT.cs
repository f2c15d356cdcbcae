// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class SubmoduleItemT : PELTELOR.ElreVia.ProfinetIO.GSDML.SubmoduleItemBaseT
    {
        public string ID { get; set; }

        public bool PROFIsafeSupported { get; set; }

        public PELTELOR.ElreVia.DeviceObject.GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleInfoT ModuleInfo { get; set; }
    }
}
