// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInterprocessReliableRepositoryEvents
    {
        void RaiseUninstalled(string stPath, string displayName);

        void RaiseInstalled(string stPath, string displayName);
    }
}
