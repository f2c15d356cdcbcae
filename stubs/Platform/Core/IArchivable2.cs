// Stand-in for the platform: an archivable object whose stored values may depend on the target version.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IArchivable2 : IArchivable
    {
        string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter);

        object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter);
    }
}
