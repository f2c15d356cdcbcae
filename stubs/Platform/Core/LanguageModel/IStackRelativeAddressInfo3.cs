// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStackRelativeAddressInfo3 : IStackRelativeAddressInfo2
    {
        ulong BasePointer { get; set; }
    }
}
