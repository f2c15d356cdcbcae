// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class InterfaceSubmoduleItemT
    {
        public string SubmoduleIdentNumber { get; set; }

        public ushort SubslotNumber { get; set; }

        public ParameterRecordDataT[] RecordDataList { get; set; }

        public object TextId { get; set; }
        public RT_ClassEnumT SupportedRT_Class { get; set; }

        public string SupportedRT_Classes { get; set; }

        public IApplicationRelations ApplicationRelations { get; set; }
    }
}
