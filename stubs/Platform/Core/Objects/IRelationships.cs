// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRelationships
    {
        int CheckRelationships(IObject parentObject, IObject[] childObjects, Type arg2);

        bool AcceptsParentObject(IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);
    }
}
