// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperatorAddressInfo
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo> Operands { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator Operator { get; }
    }
}
