// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryProfileEntry3 : PELTELOR.ElreVia.Core.LanguageModel.ILibraryProfileEntry2
    {
        string Resolution { get; }
    }
}
