// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAddressInfoWriter2 : PELTELOR.ElreVia.Core.LanguageModel.IAddressInfoWriter
    {
        bool WriteAddressInfo(PELTELOR.ElreVia.Core.Online.IComplexNodeWriter tagList, System.Version RuntimeVersion, bool bByteSupport, PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);
    }
}
