// Stand-in for the platform's compiler: an array type of the stand-in language model, its
// dimensions with literal bounds and its element type.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledArrayType : CompiledType, IArrayType
    {
        readonly IArrayDimension[] _dimensions;

        public CompiledArrayType(IArrayDimension[] dimensions, ICompiledType baseType)
            : base(TypeClass.Array, ElementCount(dimensions) * baseType.Size(null), baseType)
        {
            _dimensions = dimensions;
        }

        static int ElementCount(IArrayDimension[] dimensions)
        {
            int nCount = 1;
            bool bValid = true;
            foreach (IArrayDimension dimension in dimensions)
                nCount *= dimension.Range(ref bValid, null);
            return nCount;
        }

        public IType Base
        {
            get { return BaseType; }
        }

        public IArrayDimension[] Dimensions
        {
            get { return _dimensions; }
        }
    }
}
