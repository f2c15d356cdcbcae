// Stand-in for the platform's compiler: a dimension of an array type with literal borders.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    /// <summary>
    /// The borders are fixed ints and are always valid, and the scope is ignored. Range counts both
    /// ends, so 0..9 gives 10.
    /// </summary>
    public class ArrayDimension : IArrayDimension
    {
        readonly int _nLower;
        readonly int _nUpper;

        public ArrayDimension(int nLower, int nUpper)
        {
            _nLower = nLower;
            _nUpper = nUpper;
        }

        public IExpression LowerBorder
        {
            get { return new LiteralExpression(new LiteralValue((long)_nLower), new CompiledType(TypeClass.DInt)); }
        }

        public IExpression UpperBorder
        {
            get { return new LiteralExpression(new LiteralValue((long)_nUpper), new CompiledType(TypeClass.DInt)); }
        }

        public int UpperBorderInt(out bool bValidUpper, IScope scope)
        {
            bValidUpper = true;
            return _nUpper;
        }

        public int LowerBorderInt(ref bool bValidLower, IScope scope)
        {
            bValidLower = true;
            return _nLower;
        }

        public int Range(ref bool bDummy, IScope scope)
        {
            return _nUpper - _nLower + 1;
        }
    }
}
