// Stand-in for the platform: an archive reader that reports what it could not restore.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader3 : IArchiveReader2
    {
        IArchivable Load(IArchiveReporter reporter);

        IArchivable Load(ISharedDataStorage sharedDataStorage, IArchiveReporter reporter);
    }
}
