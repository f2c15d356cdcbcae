// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILMLibraryList
    {
        void AddLibraryInfo(ILMLibraryInfo lmLibraryInfo);

        void AddPlaceholderInfo(ILMPlaceholderInfo placeholderInfo);
    }
}
