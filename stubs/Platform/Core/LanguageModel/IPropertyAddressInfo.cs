// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPropertyAddressInfo : IAddressInfo
    {

        int OffsetSet { get; }

        int OffsetGet { get; }

        int OffsetInstance { get; }

        int AreaProperty { get; }

        int AreaInstance { get; }
    }
}
