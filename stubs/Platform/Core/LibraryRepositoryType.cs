// Stand-in for the platform: another name its callers use for the repository kinds of the library
// manager (ERepositoryType): the user's repository is the workspace's.
namespace PELTELOR.ElreVia.Core
{
    public static class LibraryRepositoryType
    {
        public static readonly ERepositoryType UserRepository = ERepositoryType.Workspace;
    }
}
