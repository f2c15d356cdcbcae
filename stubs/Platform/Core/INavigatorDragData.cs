// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INavigatorDragData
    {
        int SourceProjectHandle { get; }

        System.Collections.Generic.IEnumerable<System.Guid> ObjectGuids { get; }

        int SourceProcessHandle { get; }
    }
}
