// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IObjectMgrProvider
    {
        PELTELOR.ElreVia.Core.Objects.IObjectManager Value { get; }
    }
}
