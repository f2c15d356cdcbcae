// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILiteralAddressInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; }

        PELTELOR.ElreVia.Utilities.IValue Value { get; }
    }
}
