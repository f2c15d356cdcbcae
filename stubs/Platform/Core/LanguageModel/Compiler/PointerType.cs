// Stand-in for the platform's compiler: a pointer type of the stand-in language model (POINTER TO
// its base type).
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class PointerType : CompiledType, IPointerType
    {
        public PointerType(ICompiledType baseType)
            : base(TypeClass.Pointer, CodeAdapter.TypeSize(TypeClass.Pointer), baseType)
        {
        }

        public IType Base
        {
            get { return BaseType; }
        }
    }
}
