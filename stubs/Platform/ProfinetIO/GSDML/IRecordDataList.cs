// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public interface IRecordDataList
    {
        PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataT F_ParameterRecordDataItem { get; }

        PELTELOR.ElreVia.ProfinetIO.GSDML.ParameterRecordDataT[] ParameterRecordDataItem { get; }
    }
}
