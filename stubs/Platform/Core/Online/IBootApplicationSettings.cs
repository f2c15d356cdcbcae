// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IBootApplicationSettings
    {
        bool RemindBootApplicationOnProjectClose { get; set; }

        bool CreateBootApplicationOnOnlineChange { get; set; }

        bool CreateBootApplicationOnDownload { get; set; }
    }
}
