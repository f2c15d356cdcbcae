// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntry : IModuleParamDecl, IModuleIoDecl, IDiffGenericNodePair, IEmbeddedVisuInfo
    {
        IEntrySyn EntrySyn { get; }
    }
}
