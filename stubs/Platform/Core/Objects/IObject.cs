// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObject : IArchivable
    {
        IMetaObject MetaObject { get; set; }

        bool CanRename { get; }

        void HandleRenamed();

        bool AcceptsParentObject(IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);

        int CheckRelationships(IObject parentObject, IObject[] childObjects);

        IEmbeddedObject[] EmbeddedObjects { get; }

        Guid Namespace { get; }

        IUniqueIdGenerator UniqueIdGenerator { get; }

        string GetContentString(ref long nPosition, ref int nLength, bool arg2);

        bool CheckName(string stName);
        string GetPositionText(long nPosition);
    }
}
