// Stand-in for the platform's compiler: an array type of the stand-in language model, with its
// dimensions (literal borders) and element type.
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class ArrayType : CompiledType, IArrayType
    {
        readonly IArrayDimension[] _dimensions;

        public ArrayType(ICompiledType baseType, IArrayDimension[] dimensions)
            : base(TypeClass.Array, baseType.Size(null) * dimensions.Aggregate(1, (n, d) => { bool b = true; return n * d.Range(ref b, null); }), baseType)
        {
            _dimensions = dimensions;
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
