// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IWatchdog
    {
        string TimeUnit { get; set; }

        string Time { get; set; }

        string Sensitivity { get; set; }

        bool Enabled { get; set; }
    }
}
