// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IObjectDiffViews
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Views.IDiffView3> ToList();
    }
}
