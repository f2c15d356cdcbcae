// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayAccessAddressInfo2 : PELTELOR.ElreVia.Core.LanguageModel.IArrayAccessAddressInfo
    {
        int BaseSize { get; }

        object[] Indexes { get; }

        object[] Bounds { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo Base { get; }
    }
}
