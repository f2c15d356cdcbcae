// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub FindOwningObject(int nProjectHandle, System.Guid gdObjectAppChild, System.Type arg2);

        object GetAllObjects(int iProjectHandle, System.Type arg1, System.Guid gdApplication);
    }
}
