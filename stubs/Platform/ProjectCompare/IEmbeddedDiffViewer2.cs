// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IEmbeddedDiffViewer2 : IEmbeddedDiffViewer
    {
        AcceptState? CurrentAcceptState { get; }
    }
}
