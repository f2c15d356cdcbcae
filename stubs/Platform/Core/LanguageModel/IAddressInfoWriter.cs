// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAddressInfoWriter
    {
        bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);

        bool IsSupported(IAddressInfo aiRef, bool bComplexMonitoringSupported);
        int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo arg1);
    }
}
