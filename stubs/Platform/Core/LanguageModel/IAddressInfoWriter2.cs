// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAddressInfoWriter2 : IAddressInfoWriter
    {
        bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg);
    }
}
