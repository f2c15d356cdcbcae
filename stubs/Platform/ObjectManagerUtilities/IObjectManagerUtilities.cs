// Stand-in for the platform (declared from what its callers use); part 079 implements it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>Searches of the objects of a project by their type and place in the tree.</summary>
    public interface IObjectManagerUtilities
    {
        /// <summary>The nearest of the object and its ancestors whose object is of the type, or null.</summary>
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType);

        /// <summary>The objects of the type below the parent object.</summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type objectType, Guid parentObjectGuid);

        /// <summary>The objects of the type in the project.</summary>
        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType);
    }
}
