// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class SubmoduleItemBaseT : ModuleItemT
    {
        public string ID { get; set; }

        public ModuleInfoT ModuleInfo { get; set; }

        public GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public SubmoduleItemBaseTIOData IOData { get; set; }

        public uint API { get; set; }

        public bool PROFIsafeSupported { get; set; }

        public string SubmoduleIdentNumber { get; set; }

        public IRecordDataList RecordDataList { get; set; }
    }
}
