// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibraryProfileEntry2 : PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry
    {
        PELTELOR.ElreVia.LibManObject.ICompilerVersionRange CompilerVersionRange { get; }
    }
}
