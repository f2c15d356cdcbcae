// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IProcessInfo
    {
        string FileName { get; }

        string Arguments { get; }

        IProcessExit[] Exits { get; set; }

        IDictionary<string, string> EnvironmentVariables { get; set; }

        bool CreateNoWindow { get; }
    }
}
