// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectFactory3 : PELTELOR.ElreVia.Core.Objects.IObjectFactory2
    {
        void ObjectCreated(int projectHandle, System.Guid objectGuid);

        PELTELOR.ElreVia.Core.Objects.IObject Create();
    }
}
