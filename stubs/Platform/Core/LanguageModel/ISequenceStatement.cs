// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement : IExprement, IStatement
    {
        IStatement[] Statements { get; }

        void AddStatement(object deImplicitPragma);
    }
}
