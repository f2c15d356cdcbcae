// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICaseRangeExpression : PELTELOR.ElreVia.Core.LanguageModel.IExprement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IExprement High { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Low { get; }
    }
}
