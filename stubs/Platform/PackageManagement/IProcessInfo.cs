// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IProcessInfo
    {
        string FileName { get; }

        string Arguments { get; }

        PELTELOR.ElreVia.PackageManagement.IProcessExit[] Exits { get; set; }

        System.Collections.Generic.IDictionary<string, string> EnvironmentVariables { get; set; }

        bool CreateNoWindow { get; }
    }
}
