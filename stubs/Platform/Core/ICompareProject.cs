// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompareProject
    {
        int ProjectHandle { get; }

        bool DeleteProject { get; }

        bool CloseProject { get; }
    }
}
