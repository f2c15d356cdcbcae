// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
    public class GSDDataFactory
    {
        public static void InitFpar(object fParamRecordData, PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataT fRecordDataItem)
        {
            throw new System.NotImplementedException();
        }
    }
}
