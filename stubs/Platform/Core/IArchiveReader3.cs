// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader3 : IArchiveReader2
    {
        object Load(LoadArchiveReporter reporter);

        object Load(ISharedDataStorage sharedDataStorage, LoadArchiveReporter reporter);
    }
}
