// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISyncOnlineFile2 : PELTELOR.ElreVia.Core.Online.ISyncOnlineFile
    {
        bool AlreadyUpToDate { get; set; }

        string LegacyHostPath { get; }

        bool UseLegacyHostPath { get; }
    }
}
