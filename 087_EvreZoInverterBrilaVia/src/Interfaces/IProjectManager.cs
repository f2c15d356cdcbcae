// The drive tool's project: the open project and the application it holds.
using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IProjectManager
    {
        IProject CurrentElreViaProject { get; }
        string Application { get; }
        string ApplicationAuthor { get; }
        string ApplicationDescription { get; }
        string ApplicationVersion { get; }
        bool HasApplicationManual { get; }
        string NewProjectFileName { get; set; }
        void OpenApplicationManual();
    }
}
