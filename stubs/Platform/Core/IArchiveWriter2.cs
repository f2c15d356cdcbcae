// Stand-in for the platform: an archive writer that can put its strings in a shared data storage
// and write for a storage profile.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveWriter2 : IArchiveWriter
    {
        void Save(IArchivable obj, ISharedDataStorage sharedDataStorage);

        void Save(IArchivable2 obj, Profile profile, IArchiveReporter reporter);

        void Save(IArchivable2 obj, ISharedDataStorage sharedDataStorage, Profile profile, IArchiveReporter reporter);
    }
}
