// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
    public class GSDDataFactory
    {
        public static void InitFpar(object fParamRecordData, F_ParameterRecordDataT fRecordDataItem)
        {
            throw new NotImplementedException();
        }
    }
}
