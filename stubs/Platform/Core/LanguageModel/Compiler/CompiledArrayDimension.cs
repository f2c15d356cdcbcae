// Stand-in for the platform's compiler: one dimension of an array type, its lower and upper bound.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledArrayDimension : IArrayDimension
    {
        readonly IExpression _lower;
        readonly IExpression _upper;

        public CompiledArrayDimension(IExpression lower, IExpression upper)
        {
            _lower = lower;
            _upper = upper;
        }

        public IExpression LowerBorder
        {
            get { return _lower; }
        }

        public IExpression UpperBorder
        {
            get { return _upper; }
        }

        static int Border(IExpression border, out bool bValid, IScope scope)
        {
            bValid = border != null && border.IsLiteral;
            return bValid ? (int)border.Literal(scope).SignedLong : 0;
        }

        public int UpperBorderInt(out bool bValidUpper, IScope scope)
        {
            return Border(_upper, out bValidUpper, scope);
        }

        public int LowerBorderInt(ref bool bValidLower, IScope scope)
        {
            return Border(_lower, out bValidLower, scope);
        }

        /// <summary>The number of elements, upper bound minus lower bound plus one.</summary>
        public int Range(ref bool bDummy, IScope scope)
        {
            bool bValidLower = true, bValidUpper;
            int nLower = LowerBorderInt(ref bValidLower, scope);
            int nUpper = UpperBorderInt(out bValidUpper, scope);
            return nUpper - nLower + 1;
        }
    }
}
