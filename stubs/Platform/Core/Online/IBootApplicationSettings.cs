// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IBootApplicationSettings
    {
        bool RemindBootApplicationOnProjectClose { get; }

        bool CreateBootApplicationOnOnlineChange { get; }

        bool CreateBootApplicationOnDownload { get; }
    }
}
