// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IRecordDataList
    {
        F_ParameterRecordDataT F_ParameterRecordDataItem { get; }

        ParameterRecordDataT[] ParameterRecordDataItem { get; }
    }
}
