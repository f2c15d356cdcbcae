// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAddressInfoWriter
    {
        bool WriteAddressInfo(PELTELOR.ElreVia.Core.Online.IComplexNodeWriter tagList, bool bByteSupport, PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);

        bool IsSupported(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo aiRef, bool bComplexMonitoringSupported);
        int GetNecessaryWriteSize(bool bByteSupport, PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo arg1);
    }
}
