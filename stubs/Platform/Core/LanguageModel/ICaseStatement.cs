// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICaseStatement : IStatement
    {
        IExpression Switch { get; }

        ICase[] Cases { get; }

        IStatement Else { get; }
    }
}
