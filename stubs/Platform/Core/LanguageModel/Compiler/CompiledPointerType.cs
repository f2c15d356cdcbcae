// Stand-in for the platform's compiler: a POINTER TO type.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledPointerType : CompiledType, IPointerType
    {
        public CompiledPointerType(ICompiledType baseType)
            : base(TypeClass.Pointer, 4, baseType)
        {
        }

        public IType Base
        {
            get { return BaseType; }
        }
    }
}
