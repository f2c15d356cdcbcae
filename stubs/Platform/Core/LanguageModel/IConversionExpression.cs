// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConversionExpression : IExprement
    {
        TypeClass To { get; }

        TypeClass From { get; }

        IExprement Exp { get; }

        bool Implicit { get; }
    }
}
