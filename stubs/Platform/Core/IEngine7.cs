// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine7 : PELTELOR.ElreVia.Core.IEngine6
    {
        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; }

        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        event System.Action ConsoleReady;

        event System.Action UIReady;

        string GetUserOptionFilePath(string stUser);
        void ReportConsoleReady();
    }
}
