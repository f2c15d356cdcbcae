// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDiffGenericContentProviderBlockAccept : PELTELOR.ElreVia.ProjectCompare.IDiffGenericContentProviderBase
    {
    }
}
