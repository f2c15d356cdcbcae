// Stand-in for the platform's compiler: a statement of the parse tree of the stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public abstract class Statement : Exprement, IStatement
    {
    }
}
