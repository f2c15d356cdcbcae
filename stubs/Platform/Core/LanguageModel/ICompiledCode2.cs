// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode2 : ICompiledCode
    {
        Stream GetCode();

        bool GenerateDisassembly(TextWriter textwriter);
    }
}
