// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class BuiltInPortSubmoduleItemT
    {
        public ParameterRecordDataT[] RecordDataList { get; set; }

        public ushort SubslotNumber { get; set; }

        public object TextId { get; set; }
    }
}
