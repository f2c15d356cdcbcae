// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryList
    {
        void AddLibraryInfo(PELTELOR.ElreVia.Core.ILMLibraryInfo lmLibraryInfo);

        void AddPlaceholderInfo(PELTELOR.ElreVia.Core.ILMPlaceholderInfo placeholderInfo);
    }
}
