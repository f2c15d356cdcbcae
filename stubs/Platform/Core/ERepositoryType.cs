// Stand-in for the platform: the repository asked for: the system's, or the workspace's where
// downloaded libraries go (the first repository the user added, else the system's).
namespace PELTELOR.ElreVia.Core
{
    public enum ERepositoryType
    {
        System,
        Workspace
    }
}
