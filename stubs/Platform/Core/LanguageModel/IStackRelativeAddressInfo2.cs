// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IStackRelativeAddressInfo2 : PELTELOR.ElreVia.Utilities.IStackRelativeAddressInfo
    {
        bool StackRelative { get; }
    }
}
