// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRelationships
    {
        int CheckRelationships(PELTELOR.ElreVia.Core.Objects.IObject parentObject, PELTELOR.ElreVia.Core.Objects.IObject[] childObjects, System.Type arg2);

        bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject parentObject);

        bool AcceptsChildObject(System.Type childObjectType);
    }
}
