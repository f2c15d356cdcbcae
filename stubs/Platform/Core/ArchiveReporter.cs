// Stand-in for the platform: the plain archive reporter that an export hands to the archive writers.
namespace PELTELOR.ElreVia.Core
{
    public class ArchiveReporter : IArchiveReporter
    {
        public ArchiveReporter()
        {
        }
    }
}
