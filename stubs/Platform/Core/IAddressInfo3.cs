// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAddressInfo3 : PELTELOR.ElreVia.Core.IAddressInfo2
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }
    }
}
