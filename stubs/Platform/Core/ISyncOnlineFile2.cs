// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ISyncOnlineFile2 : ISyncOnlineFile
    {
        bool AlreadyUpToDate { get; set; }

        string LegacyHostPath { get; }

        bool UseLegacyHostPath { get; }
    }
}
