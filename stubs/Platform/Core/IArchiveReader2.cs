// Stand-in for the platform: an archive reader for archives whose strings stand in a shared data storage.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveReader2 : IArchiveReader
    {
        IArchivable Load(ISharedDataStorage sharedDataStorage);

        void Fill(IArchivable obj, ISharedDataStorage sharedDataStorage);
    }
}
