// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIndexInfo
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExpression IndexExpression { get; }

        int BaseSize { get; }
    }
}
