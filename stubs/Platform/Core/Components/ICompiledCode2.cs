// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ICompiledCode2 : PELTELOR.ElreVia.Core.ICompiledCode
    {
        System.IO.Stream GetCode();

        bool GenerateDisassembly(System.IO.TextWriter textwriter);
    }
}
