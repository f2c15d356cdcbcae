// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class SubmoduleItemBaseT : PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleItemT
    {
        public string ID { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ModuleInfoT ModuleInfo { get; set; }

        public PELTELOR.ElreVia.DeviceObject.GraphicsReferenceTGraphicItemRef[] Graphics { get; set; }

        public PELTELOR.ElreVia.Core.Components.SubmoduleItemBaseTIOData IOData { get; set; }

        public uint API { get; set; }

        public bool PROFIsafeSupported { get; set; }

        public string SubmoduleIdentNumber { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IRecordDataList RecordDataList { get; set; }
    }
}
