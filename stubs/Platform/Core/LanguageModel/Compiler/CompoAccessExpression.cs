// Stand-in for the platform's compiler: the access to a component (left.right) in the stand-in
// language model.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompoAccessExpression : Expression, ICompoAccessExpression
    {
        public CompoAccessExpression(IExpression left, IExpression right)
        {
            Left = left;
            Right = right;
        }

        public IExpression Left { get; private set; }

        public IExpression Right { get; private set; }

        public ILiteralValue Literal(IPrecompileScope scope)
        {
            return null;
        }

        public override string ToString()
        {
            return Left + "." + Right;
        }
    }
}
