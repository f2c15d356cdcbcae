// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICaseRangeExpression : IExpression
    {
        IExpression Low { get; }

        IExpression High { get; }
    }
}
