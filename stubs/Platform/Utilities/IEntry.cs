// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IEntry : PELTELOR.ElreVia.Composer.IModuleParamDecl, PELTELOR.ElreVia.Composer.IModuleIoDecl, PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair, PELTELOR.ElreVia.Composer.IEmbeddedVisuInfo
    {
        PELTELOR.ElreVia.Utilities.IEntrySyn EntrySyn { get; }
    }
}
