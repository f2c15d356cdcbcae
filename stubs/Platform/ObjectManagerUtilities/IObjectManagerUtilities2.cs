// Stand-in for the platform (declared from what its callers use); part 079 implements it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities2 : IObjectManagerUtilities
    {
        /// <summary>The object and its ancestors whose objects are of the type, the nearest first.</summary>
        List<IMetaObjectStub> FindOwningObjects(int nProjectHandle, Guid objectGuid, Type ownerType);

        /// <summary>The objects of the type below the parent object.</summary>
        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType, Guid parentObjectGuid);

        /// <summary>Whether the second object is an ancestor of the first.</summary>
        bool HasParent(IMetaObjectStub metaObjectStub, IMetaObjectStub parentStub);
    }
}
