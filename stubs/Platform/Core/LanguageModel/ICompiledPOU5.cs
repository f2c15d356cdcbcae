// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU5 : PELTELOR.ElreVia.Core.ICompiledPOU4
    {
        PELTELOR.ElreVia.Core.ICompiledCode CompiledCode { get; }

        int CodeGeneratorStackSize { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition GetSourcePositionOfBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint bp);
    }
}
