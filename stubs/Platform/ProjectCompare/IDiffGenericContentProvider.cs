// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProvider : PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase
    {
        PELTELOR.ElreVia.ProjectCompare.IDiffGenericViewer ParentViewer { get; }
    }
}
