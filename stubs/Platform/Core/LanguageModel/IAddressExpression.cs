// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAddressExpression : PELTELOR.ElreVia.Core.LanguageModel.IExpression
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable DirectAddress { get; }
    }
}
