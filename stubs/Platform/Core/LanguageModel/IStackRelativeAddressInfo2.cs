// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStackRelativeAddressInfo2 : IStackRelativeAddressInfo
    {
        bool StackRelative { get; }
    }
}
