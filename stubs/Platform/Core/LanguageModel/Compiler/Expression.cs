// Stand-in for the platform's compiler: an expression of the parse tree of the stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public abstract class Expression : Exprement, IExpression
    {
        public int ScratchOffset { get; set; }

        public virtual IDataLocation DataLocation(IScope scope)
        {
            return null;
        }
    }
}
