// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine7 : IEngine6
    {
        IFrame Frame { get; }

        IProjects Projects { get; }

        event Action ConsoleReady;

        event Action UIReady;

        string GetUserOptionFilePath(string stUser);
        void ReportConsoleReady();
    }
}
