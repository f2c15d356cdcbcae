// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPostInstallAction
    {
        object Kind { get; }

        void Execute(object context);

        object GetDataText();

        object GetKindText();
        ExecutionMode ExecutionMode { get; }
    }
}
