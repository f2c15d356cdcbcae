// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IArrayRange
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression Upper { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Lower { get; }
    }
}
