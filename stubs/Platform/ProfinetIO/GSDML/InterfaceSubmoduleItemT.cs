// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class InterfaceSubmoduleItemT
    {
        public string SubmoduleIdentNumber { get; set; }

        public ushort SubslotNumber { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.ParameterRecordDataT[] RecordDataList { get; set; }

        public object TextId { get; set; }
        public PELTELOR.ElreVia.DeviceObject.RT_ClassEnumT SupportedRT_Class { get; set; }

        public string SupportedRT_Classes { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IApplicationRelations ApplicationRelations { get; set; }
    }
}
