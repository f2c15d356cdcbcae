// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement : PELTELOR.ElreVia.Core.LanguageModel.IExprement, PELTELOR.ElreVia.Core.LanguageModel.IStatement
    {
        PELTELOR.ElreVia.Core.LanguageModel.IStatement[] Statements { get; }

        void AddStatement(object deImplicitPragma);
    }
}
