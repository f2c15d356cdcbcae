// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IRepositorySource
    {
        string Name { get; }

        string RootFolder { get; }

        bool Internal { get; }
    }
}
