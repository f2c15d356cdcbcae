// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPostInstallAction
    {
        object Kind { get; }

        void Execute(object context);

        object GetDataText();

        object GetKindText();
        PELTELOR.ElreVia.Utilities.ExecutionMode ExecutionMode { get; }
    }
}
