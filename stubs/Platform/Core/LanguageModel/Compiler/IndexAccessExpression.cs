// Stand-in for the platform's compiler: the access to elements of an array (var[i, j]) in the
// stand-in language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class IndexAccessExpression : Expression, IIndexAccessExpression
    {
        public IndexAccessExpression(IExpression var, IExpression[] accesses)
        {
            Var = var;
            Accesses = accesses;
        }

        public IExpression Var { get; private set; }

        public IExpression[] Accesses { get; private set; }

        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public override string ToString()
        {
            return Var + "[" + string.Join(", ", (object[])Accesses) + "]";
        }
    }
}
