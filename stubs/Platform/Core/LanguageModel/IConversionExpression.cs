// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConversionExpression : PELTELOR.ElreVia.Core.LanguageModel.IExprement
    {
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass To { get; }

        PELTELOR.ElreVia.Core.LanguageModel.TypeClass From { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExprement Exp { get; }

        bool Implicit { get; }
    }
}
