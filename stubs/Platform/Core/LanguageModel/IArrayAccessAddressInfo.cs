// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayAccessAddressInfo
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo> Indexes { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo Base { get; }
    }
}
