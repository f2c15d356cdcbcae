// Stand-in for the platform (declared from what its callers use); part 079 implements it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities3 : IObjectManagerUtilities2
    {
        List<IObject> GetAllObjects(int nProjectHandle, Type objectType);

        /// <summary>How many children of the object are of the type.</summary>
        int GetChildObjectCount(IObject parentObject, Type childType);

        /// <summary>The names from the top down to the application, separated by dots.</summary>
        string GetFullApplicationName(IMetaObjectStub applicationStub);

        /// <summary>Whether both objects have the same owning object of the type.</summary>
        bool HaveSameParent(IMetaObject metaObject1, IMetaObject metaObject2, Type ownerType);

        /// <summary>The first object of the type with that name, or null.</summary>
        IMetaObject FindObject(int nProjectHandle, Type objectType, string stName);

        /// <summary>The first object of the type with that name whose owners up to the top are all
        /// of one of the path types, or null.</summary>
        IMetaObjectStub FindObject(int nProjectHandle, Type objectType, string stName, List<Type> pathTypes);
    }
}
