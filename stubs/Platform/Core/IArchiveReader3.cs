// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader3 : PELTELOR.ElreVia.Core.IArchiveReader2
    {
        object Load(PELTELOR.ElreVia.Core.LoadArchiveReporter reporter);

        object Load(PELTELOR.ElreVia.Core.ISharedDataStorage sharedDataStorage, PELTELOR.ElreVia.Core.LoadArchiveReporter reporter);
    }
}
