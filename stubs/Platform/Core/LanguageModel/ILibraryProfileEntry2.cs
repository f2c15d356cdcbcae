// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibraryProfileEntry2 : ILibraryProfileEntry
    {
        ICompilerVersionRange CompilerVersionRange { get; }
    }
}
