// Stand-in for the platform: collects what a reader could not restore while loading.
namespace PELTELOR.ElreVia.Core
{
    public class LoadArchiveReporter : IArchiveReporter
    {
        public LoadArchiveReporter()
        {
        }

        /// <summary>Null when everything read was restored.</summary>
        public IncompleteDeserializationInfo IncompleteDeserializationInfo { get; set; }
    }
}
