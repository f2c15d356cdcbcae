// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object whose children stand in an order that the object keeps.</summary>
    public interface IOrderedSubObjects : IObject
    {
        bool AcceptsChildObject(Type childObjectType, int nIndex);

        int GetChildIndex(Guid objectGuid);

        Guid GetChildAt(int nIndex);

        void AddChild(Guid objectGuid, int nIndex);

        void RemoveChild(IMetaObject moRemoved);
    }
}
