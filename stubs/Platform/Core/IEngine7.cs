// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine7 : IEngine6
    {

        event Action ConsoleReady;

        string GetUserOptionFilePath(string stUser);
        void ReportConsoleReady();
    }
}
