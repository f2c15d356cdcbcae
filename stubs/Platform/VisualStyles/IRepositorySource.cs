// Stand-in for the platform (declared from what its callers use): a repository source of the
// visualization styles repository.
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IRepositorySource
    {
        string Name { get; }

        string RootFolder { get; }

        bool Internal { get; }
    }
}
