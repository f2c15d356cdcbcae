// Stand-in for the platform's package interfaces: an action run after a package's items are
// installed.
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPostInstallAction
    {
        PostInstallActionKind Kind { get; }

        ExecutionMode ExecutionMode { get; }

        void Execute(IPackageInstallationContext context);

        string GetDataText();

        string GetKindText();
    }
}
