// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU5 : ICompiledPOU4
    {

        int CodeGeneratorStackSize { get; set; }
    }
}
